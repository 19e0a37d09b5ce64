// Stand-in for the Android Native plugin's native popups (AndroidMessage, IOSMessage) and its Game Center
// manager: popups are written to the log, and no Game Center player is ever signed in.
using UnityEngine;

public class AndroidMessage {
	public static void Create(string title, string message) {
		Debug.Log("AndroidMessage: " + title + ": " + message);
	}
}

public class IOSMessage {
	public static void Create(string title, string message) {
		Debug.Log("IOSMessage: " + title + ": " + message);
	}
}

public class GameCenterManager {
	public static bool IsPlayerAuthenticated { get { return false; } }
}
