/*
 * At start, restricts auto-rotation to the two landscape orientations. It caps the frame rate at
 * targetFrameRate only in distribution builds.
 */
using UnityEngine;

public class DeviceOrientationInitializer : MonoBehaviour {

	public int targetFrameRate = 30;
	
	// Use this for initialization
	void Start () {
		Screen.orientation = ScreenOrientation.AutoRotation;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		
		if(DebugHelper.IsDistributionBuild) {
			Application.targetFrameRate = targetFrameRate;
		}
	}
}
