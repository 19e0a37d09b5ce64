/*
 * Shows the object until the tutorial is complete. The check runs once, at Start.
 */
using UnityEngine;

public class HideOutsideTutorial : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.COMPLETE) {
			gameObject.SetActive(false);
		} else {
			gameObject.SetActive(true);
		}
	}
	
}
