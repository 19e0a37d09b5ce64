/*
 * Sets quality level 4 every frame, applying expensive changes each time.
 */
using UnityEngine;

public class Screenshot : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		QualitySettings.SetQualityLevel(4, true); 
	}
}
