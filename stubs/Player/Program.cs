// Stand-in for the engine's player executable: it loads the first scene, which holds one GameObject carrying
// AppInitializer, runs the frame loop for the number of frames given on the command line (default 300) or until
// Application.Quit, and ends the application as the device would.
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
		new GameObject("AppInitializer").AddComponent<AppInitializer>();
		EngineLoop.RunFrames(frames);
		EngineLoop.Quit();
		return 0;
	}
}
