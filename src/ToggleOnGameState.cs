/*
 * At start, activates the object according to whether the tutorial is complete.
 * enabledAfterTutorial applies once it is complete, and enabledInTutorial before that. The state
 * is checked only once.
 */
using UnityEngine;

public class ToggleOnGameState : MonoBehaviour {
	
	public bool enabledInTutorial = false;
	public bool enabledAfterTutorial = false;
	
	// Use this for initialization
	void Start () {
		bool enable = false;
		enable = ToggleOnTutorialState ();
		gameObject.SetActive (enable);
	}

	bool IsTutorialComplete ()
	{
		return DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.COMPLETE;
	}

	bool ToggleOnTutorialState ()
	{
		bool enable = false;
		if(IsTutorialComplete ()){
			enable = enabledAfterTutorial;
		} else{
			enable = enabledInTutorial;
		}
		return enable;
	}
}
