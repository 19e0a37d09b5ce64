// Stands in for the Preloader plugin: the code only imports the namespace, which needs one type in it.
namespace Preloader {
	public class PreloaderInfo { }
}
