// Stands in for EasyRoads3D v3: the code only imports the namespace, which needs one type in it.
namespace EasyRoads3Dv3 {
	public class ERRoadNetwork { }
}
