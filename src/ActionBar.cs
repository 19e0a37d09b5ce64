/*
 * Holds the action bar's back, menu and drive buttons; the tk2dUIItem fields set which buttons are
 * shown, and the GUIButton fields set whether they respond.
 */
using UnityEngine;

public class ActionBar : MonoBehaviour {

	public tk2dUIItem backButton;
	public tk2dUIItem menuButton;
	public tk2dUIItem driveButton;

	//new buttons
	public GUIButton guiButtonBack;
	public GUIButton guiButtonMenu;	
	public GUIButton guiButtonDrive;

	public void SetBackButtonActive (bool active)
	{
		// Back and menu are exclusive, while drive is always shown.
		backButton.gameObject.SetActive (active);
		menuButton.gameObject.SetActive (!active);
		driveButton.gameObject.SetActive (true);
	}

	public void Deactivate ()
	{
		backButton.gameObject.SetActive (false);
		menuButton.gameObject.SetActive (false);
		driveButton.gameObject.SetActive (false);
	}

	public void SetClickable (bool clickable)
	{
		// These go through GUIButton's own enabled property, which greys out each button and stops
		// its item reacting while leaving it visible.
		guiButtonBack.enabled = clickable;
		guiButtonMenu.enabled = clickable;
		guiButtonDrive.enabled = clickable;
	}

}
