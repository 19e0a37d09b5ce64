/*
 * When its tk2d button is clicked, this finishes the current job, but only if one exists. While
 * the tutorial is unfinished, it completes the tutorial instead.
 */
using UnityEngine;

public class CheatEndJob : MonoBehaviour {
	
	public tk2dUIItem myButton;

	
	// Use this for initialization
	void Start ()
	{
		myButton.OnClick += OnClick;
	}
	
	void OnClick ()
	{
		if(DataManager.Instance.playerData.currentJob != null) 
		{
			if (DataManager.Instance.playerData.tutorialState != PlayerData.TutorialState.COMPLETE) 
			{
				GameManager.Instance.CompleteTutorial();	
			} else 
			{
				GameManager.Instance.CheatCompleteJob();   
			}
		}
	}
}
