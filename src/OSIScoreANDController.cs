/*
 * Links the game to the Google Play games service and keeps ControllerBaseInitialized in step with
 * the connection, since that flag gates showing, resetting and unlocking achievements. Init only
 * sets it when a connection already exists. TryToConnect starts an asynchronous connect, and the
 * result arrives later in OnConnectionChange. That handler alone sets the flag and saves the
 * player's choice. AddEvents and RemoveEvents must be called in pairs, or handlers run more than
 * once.
 */
using UnityEngine;

public class OSIScoreANDController : OSIScoreBase
{
	// Init controller: mark it initialized if the player is already connected
	public override void Init() 
	{
		Debug.Log ("[DBGID_46] OSIScoreANDController::Init()");
		
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) 
		{
			ControllerBaseInitialized = true;
		} 
	}
	
	// Connect controller to service if needed
	public override void TryToConnect(bool force = false) 
	{
		// A saved refusal blocks automatic connecting, but force overrides it; ShowAchievements
		// passes true so an explicit tap still connects.
		if(DataManager.Instance.settings.ConnectToGoogle || force) 
		{
			Debug.Log ("[DBGID_46] OSIScoreANDController::TryToConnect()");
			
			// Skips Connect when already connected; success or failure is reported later through
			// OnConnectionChange, not returned here.
			if(!ControllerBaseInitialized) 
			{
				SA_Singleton<GooglePlayConnection>.Instance.Connect();
			}
		}
	}

	// Add events to listen
	public override void AddEvents() 
	{
		Debug.Log ("[DBGID_46] OSIScoreANDController::AddEvents()");

		// Each += adds a further subscription, so calling AddEvents twice without RemoveEvents
		// would run every handler twice per event.
		GooglePlayConnection.ActionConnectionStateChanged += OnConnectionChange;
		GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResult;
		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;

		GooglePlayManager.ActionAchievementUpdated += OnAchievementUpdated;
		GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
	}

	// Remove events to listen
	public override void RemoveEvents() 
	{
		Debug.Log ("[DBGID_46] OSIScoreANDController::RemoveEvents()");
		
		GooglePlayConnection.ActionConnectionStateChanged -= OnConnectionChange;
		GooglePlayConnection.ActionConnectionResultReceived -= OnConnectionResult;
		GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;

		GooglePlayManager.ActionAchievementUpdated -= OnAchievementUpdated;
		GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
	}

	// Show leaderboard if possible
	public override void ShowLeaderboards()
	{
		Debug.Log ("[DBGID_46] OSIScoreANDController::ShowLeaderboards()");
 
		SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
	}

	// Show achievements if possible, if not, connect
	public override void ShowAchievements()
	{
		Debug.Log ("[DBGID_46] OSIScoreANDController::ShowAchievements()");
		
		// While not connected, the tap only starts a forced connection; the achievements UI is not
		// opened by this call.
		if(!ControllerBaseInitialized)
		{
			TryToConnect(true);
		}
		else
		{
			SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
		}
	}
	
	// Reset achievements if possible
	public override void ResetAchievements()
	{
		if(ControllerBaseInitialized)
		{
			SA_Singleton<GooglePlayManager>.Instance.ResetAllAchievements();
		}
	}

	// Submit any achievement from service connection
	public override void SubmitAchievement( string id, float percent )
	{
		if(!ControllerBaseInitialized)
		{
			return;
		}

		Debug.Log ("[DBGID_46] OSIScoreANDController::SubmitAchievement()");

		// Only full completion unlocks: percent 100 or 150 unlocks, 99.9 sends nothing, and no
		// partial progress is reported.
		if(DataManager.Instance.playerData != null && percent >= 100)
		{
			Debug.Log ("[DBGID_46] OSIScoreANDController::SubmitAchievement() -> ID: " + id);
			
			SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(id);
		}
	}

	// Event listeners
	
	void OnAchievementUpdated (GP_AchievementResult result) 
	{
		if(ControllerBaseInitialized)
		{
			// Log lines and on-device popups appear only in non-distribution builds.
			if(!DebugHelper.IsDistributionBuild)
			{
				Debug.Log ("[DBGID_46] OSIScoreANDController::OnAchievementUpdated(): " + result.response.ToString() + " / " + result.message);
				AndroidMessage.Create("OnAchievementUpdated", result.response.ToString() + " / " + result.message);
			}

			// Forwarding to the score manager happens in every build type, as long as the
			// controller is connected.
			OSScoreManager.OnAchievementReported(result.achievementId, result.message);
		}
	}

	void OnScoreSubmited (GP_LeaderboardResult result) 
	{
		if(ControllerBaseInitialized)
		{
			if(!DebugHelper.IsDistributionBuild)
			{
				Debug.Log ("[DBGID_46] OSIScoreANDController::OnAchievementUpdated(): " + result.response.ToString() + " / " + result.message);
				AndroidMessage.Create("OnAchievementUpdated", result.response.ToString() + " / " + result.message);
			}
		}
	}

	void OnPlayerDisconnected () 
	{
		if(!DebugHelper.IsDistributionBuild)
		{
			Debug.Log ("[DBGID_46] OSIScoreANDController::OnPlayerDisconnected()");
		}
	}
	
	void OnPlayerConnected () 
	{
		if(!DebugHelper.IsDistributionBuild)
		{
			Debug.Log ("[DBGID_46] OSIScoreANDController::OnPlayerConnected()");
		}
	}

	void OnConnectionResult (GooglePlayConnectionResult result) 
	{
		if(!DebugHelper.IsDistributionBuild)
		{
			Debug.Log("[DBGID_46] OSIScoreANDController::OnConnectionResult(): " + result.code.ToString()); 	   
			AndroidMessage.Create("OnConnectionResult", result.code.ToString());
		}
	}

	void OnConnectionChange (GPConnectionState state) 
	{
		if(!DebugHelper.IsDistributionBuild)
		{
			Debug.Log("[DBGID_46] OSIScoreANDController::OnConnectionChange(): " + state.ToString()); 	   
			AndroidMessage.Create("OnConnectionChange", state.ToString());
		}

		// States other than the three listed leave the flag and setting unchanged, though settings
		// are still saved below.
		switch(state)
		{
		case GPConnectionState.STATE_CONNECTED:
		{
			ControllerBaseInitialized = true;
			DataManager.Instance.settings.ConnectToGoogle = true;
		}
		break;

		case GPConnectionState.STATE_UNCONFIGURED:
		case GPConnectionState.STATE_DISCONNECTED:
		{
			// Clearing ConnectToGoogle means later TryToConnect() calls without force no longer
			// reconnect until the player asks again.
			ControllerBaseInitialized = false;
			DataManager.Instance.settings.ConnectToGoogle = false;
		}
		break;
		}

		// Runs on every state change, so the remembered choice survives restarts even when the
		// switch matched nothing.
		DataManager.Instance.SaveConfigurationSettings();
	}
}
