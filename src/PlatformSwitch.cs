/*
 * At start, sets the acmIcon sprite to the acmAndroid sprite name on every platform.
 */
using UnityEngine;

public class PlatformSwitch : MonoBehaviour {

	public tk2dSprite acmIcon;
	string acmAndroid = "google_play";
	string acmApple = "game_center_t";



	// Use this for initialization
	void Start () {
		acmIcon.SetSprite (acmAndroid);
	}
}
