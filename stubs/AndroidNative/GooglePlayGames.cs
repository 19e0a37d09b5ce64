// Stand-in for the Android Native plugin's Google Play games services (GooglePlayConnection, GooglePlayManager
// and their results). No games service exists here: a connect attempt fails, the player stays disconnected.
using System;
using UnityEngine;

public enum GPConnectionState {
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTED
}

public class GooglePlayConnectionResult {
	public string code;
}

public class GP_AchievementResult {
	public int response;
	public string message;
	public string achievementId;
}

public class GP_LeaderboardResult {
	public int response;
	public string message;
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection> {
	public static Action<GPConnectionState> ActionConnectionStateChanged;
	public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public static Action ActionPlayerConnected;
	public static Action ActionPlayerDisconnected;

	static GPConnectionState current = GPConnectionState.STATE_DISCONNECTED;

	// Both spellings are used by the callers.
	public static GPConnectionState State { get { return current; } }
	public static GPConnectionState state { get { return current; } }
	public static GooglePlayConnection instance { get { return Instance; } }

	// The attempt fails on the next frame: a failed result, and the state stays disconnected.
	public void Connect() {
		Debug.Log("GooglePlayConnection: connecting (no games service here)");
		AnswerLater(() => {
			current = GPConnectionState.STATE_DISCONNECTED;
			if (ActionConnectionResultReceived != null) {
				ActionConnectionResultReceived(new GooglePlayConnectionResult { code = "SIGN_IN_FAILED" });
			}
			if (ActionConnectionStateChanged != null) {
				ActionConnectionStateChanged(current);
			}
		});
	}

	public void connect() {
		Connect();
	}

	public void disconnect() {
		current = GPConnectionState.STATE_DISCONNECTED;
	}
}

// Reached only while connected, which never happens here; each call is logged and does nothing.
public class GooglePlayManager : SA_Singleton<GooglePlayManager> {
	public static Action<GP_AchievementResult> ActionAchievementUpdated;
	public static Action<GP_LeaderboardResult> ActionScoreSubmited;

	public void ShowLeaderBoardsUI() { NotConnected("ShowLeaderBoardsUI"); }
	public void ShowAchievementsUI() { NotConnected("ShowAchievementsUI"); }
	public void ResetAllAchievements() { NotConnected("ResetAllAchievements"); }
	public void UnlockAchievementById(string id) { NotConnected("UnlockAchievementById " + id); }

	static void NotConnected(string call) {
		Debug.Log("GooglePlayManager: " + call + " ignored, not connected");
	}
}
