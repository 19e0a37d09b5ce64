/*
 * LoadProfile selects the profile and prepares new or loaded player data, then creates an object
 * carrying this component. Its Start coroutine loads AppStart, then either loads DrivingMode
 * asynchronously for a new game or adds StreetMapViewer on top. The static isNewGame carries that
 * choice from LoadProfile to Start.
 */
using System.Collections;
using UnityEngine;

public class ProfileLoader : MonoBehaviour
{
	private static bool isNewGame;

	private IEnumerator Start()
	{
		Application.LoadLevel("AppStart");
		if (ProfileLoader.isNewGame)
		{
			Debug.LogWarning("Load Drivingmode");
			AsyncOperation async = Application.LoadLevelAsync("DrivingMode");
			yield return async;
			Debug.LogWarning("Load Drivingmode done");
			yield break;
		}
		Debug.LogWarning("Load StreetMapViewer");
		AsyncOperation async2 = Application.LoadLevelAdditiveAsync("StreetMapViewer");
		yield return async2;
		Debug.LogWarning("Load StreetmapViewer done");
		yield break;
	}

	public static void LoadProfile(ProfileID _pid, string _profileName)
	{
		// Profile numbers of 0 or less do nothing. A failed load restarts the title menu and
		// creates no loader.
		if (_pid.ProfileNumber > 0)
		{
			ProfileLoader.isNewGame = _pid.isNewGame;
			DataManager.SetCurrentProfile(_pid.ProfileNumber);
			if (ProfileLoader.isNewGame)
			{
				Debug.Log("new Profile created: " + _profileName);
				DataManager.Instance.playerData.name = _profileName;
				DataManager.Instance.playerData.newJobCoolDown = 0;
				PlayerData.StartTutorial();
			}
			else
			{
				if (!DataManager.Instance.TryLoadGame(-666))
				{
					GameManager.Instance.RestartTitleMenu();
					return;
				}
				DataManager.Instance.achievements.CheckForAchievements();
			}
			// The loader is created only after isNewGame and the player data are set, so its Start
			// sees the final choice.
			GameObject gameObject = new GameObject("Potato");
			gameObject.AddComponent<ProfileLoader>();
		}
	}
}
