/*
 * Keeps one persistent startup object across scene loads. Its first Start logs build flags, spawns
 * the game services prefab, applies first-run graphics settings and creates the OS services
 * manager, then loads the title menu asynchronously. Duplicates destroy themselves. Progress is
 * saved on quit and on pause, once a game is loaded and the tutorial is complete.
 */
using System;
using UnityEngine;

// This class is supposed to startup needed services and set up initial state of the game.
// It needs to be on the first game scene so game is starting from it.
// Notice - it's initialization.

public class AppInitializer : MonoBehaviour
{
	public bool isGameStart;

	public int androidHalfResDpiThreshold = 200;
	public int androidWidthThreshold = 1600;
	public int androidHeightThreshold = 900;

	/// <summary>
	/// Holds the GameObject of the surviving initializer; reading Instance while it is empty
	/// creates a fresh object carrying this component.
	/// </summary>
	private static GameObject instance = null;
	public static GameObject Instance
	{
		get
		{	
			if (instance == null)
			{
				instance = new GameObject (); 
				instance.AddComponent<AppInitializer> ();
			}
			return instance;
		}
		private set { }
	}

	/// <summary>
	/// Only clears the static reference and leaves the existing GameObject alone, so the next
	/// Instance read builds a new one.
	/// </summary>
	public static void Destroy()
	{
		instance = null;
	}


	void Start ()
	{
		// Any second initializer removes itself and does nothing else.
		if (instance != null && instance != this.gameObject) {
			Destroy(gameObject);
			return;
		}

		// DEBUG
		Debug.Log ("Build message: " + "Build 6728");
		Debug.Log ("Distribution mode: " + DebugHelper.IsDistributionBuild);
		Debug.Log ("Cheats enabled: " + DebugHelper.IsCheatsEnabled);
		if (DebugHelper.IsPresentationBuild) {
			if (DebugHelper.IsDistributionBuild == false) Debug.LogWarning("On presentations distribution mode should be on");
			if (DebugHelper.IsCheatsEnabled == false) Debug.LogWarning("On presentations cheat mode should be on");
		}
		// ~DEBUG

		instance = this.gameObject;

		DontDestroyOnLoad (this.gameObject);
		CreateGameServices ();
		DoInitialGraphicsSettings ();
		CreateOSServicesManager ();

		// Load title menu
		if (isGameStart == false) {
			Debug.Log ("Load level TitleMenu async");
			Application.LoadLevelAsync ("TitleMenu");
			Debug.Log ("Load level TitleMenu async done");
		}
	}


	public void DoInitialGraphicsSettings()
	{
		DataManager datamng = DataManager.Instance;
		
		// Runs once per saved configuration; the flag set below stops later launches from
		// overwriting the player's choices.
		if(datamng.settings.initialSetupDone) return;							// initial graphics performance was set already so we could leave

		DeviceSpecs.DevicePerformance perf = DeviceSpecs.GetSystemSpec();		// get system performance
		switch(perf)
		{
			case DeviceSpecs.DevicePerformance.insufficient:
			case DeviceSpecs.DevicePerformance.low:
				datamng.settings.graphicQuality = SettingData.GraphicQuality.Low;
				break;
			case DeviceSpecs.DevicePerformance.medium:
				datamng.settings.graphicQuality = SettingData.GraphicQuality.Medium;
				break;
			// High performance still maps to Medium quality, so Low and Medium are the only values
			// chosen here; the default case leaves quality unchanged.
			case DeviceSpecs.DevicePerformance.high:
				datamng.settings.graphicQuality = SettingData.GraphicQuality.Medium;
				break;
			default:
				break;
		}

		// The current screen size is recorded as the maximum resolution before AdaptResolution may
		// lower it.
		datamng.settings.resolutionMaxX = Screen.width;
		datamng.settings.resolutionMaxY = Screen.height;

		DeviceSpecs.AdaptResolution(androidHalfResDpiThreshold, androidWidthThreshold, androidHeightThreshold);		// for Android we can detect some properties (DPI for instance) on runtime and lowe resolution if needed

		// The flag is set and saved last, so a setup interrupted before this point runs again on
		// the next launch.
		DataManager.Instance.settings.initialSetupDone = true;
		DataManager.Instance.SaveConfigurationSettings();
	}


	void CreateGameServices()
	{
		UnityEngine.Object obj = Resources.Load("ConfigPrefabs/GameServices");
		UnityEngine.Object newObj = Instantiate(obj);
		newObj.name = obj.name;
		DontDestroyOnLoad(newObj);
	}


	void CreateOSServicesManager()
	{
		GameObject go = new GameObject("OSServicesManager");
		go.AddComponent<OSServicesManager>();
	}


	void OnApplicationQuit()
	{
		if (DataManager.gameLoaded && PlayerData.CompletedTutorial)
		{
			if (GameManager.instanceAlive) GameManager.Instance.StoreTruckPositionAndRotation();

			DataManager.Instance.SaveCurrentGame (false);
		}
		Debug.Log ("Application Quit");
		DestroyImmediate(this.gameObject);
	}

	void OnApplicationPause(bool paused)
	{
		if (paused && PlayerData.CompletedTutorial && DataManager.gameLoaded) {
            // Stores the current unbiased time as whole seconds since the Unix epoch.
            DataManager.Instance.playerData.lastNewJobCoolDown = (int)(UnbiasedTime.Instance.Now().Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
            DataManager.Instance.SaveCurrentGame(false);
		}
	}
}
