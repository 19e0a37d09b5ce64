using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game the way the engine would, one fresh process state per test.
public static class TestGame
{
	public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	static TestGame()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		EngineLoop.ThrowExceptions = true;
	}

	public static string SettingsFile { get { return Path.Combine(Application.persistentDataPath, "settings.cfg"); } }

	// Forgets every object and singleton; with wipeFiles the data folder starts empty.
	public static void Reset(bool wipeFiles = true)
	{
		EngineLoop.Reset();
		DataManager.Destroy();
		AppInitializer.Destroy();
		if (wipeFiles && Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
		Directory.CreateDirectory(DataPath);
	}

	// The first scene: one object carrying AppInitializer, then a few frames.
	public static void Start()
	{
		new GameObject("AppInitializer").AddComponent<AppInitializer>();
		EngineLoop.RunFrames(3);
	}
}
