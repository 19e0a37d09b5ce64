/*
 * Marks a title-screen slot button with its profile number and whether clicking it starts a new
 * game. It also sets the button label to the profile name or the localized new-game text.
 */
using SmartLocalization;
using UnityEngine;

public class ProfileID : MonoBehaviour
{
	public int ProfileNumber;

	public bool isNewGame;

	public bool isDeleteButton;

	private static int MAX_CHARS = 12;

	public void SetAsResumeButton(bool resume, string profileName = null)
	{
		tk2dTextMesh componentInChildren = base.GetComponentInChildren<tk2dTextMesh>();
		if (resume)
		{
			// Names longer than 12 characters become the first 11 plus "..", so a 15-character
			// name shows 13 characters. profileName must be non-null when resume is true.
			if (profileName.Length > ProfileID.MAX_CHARS)
			{
				componentInChildren.text = profileName.Substring(0, ProfileID.MAX_CHARS - 1) + "..";
			}
			else
			{
				componentInChildren.text = profileName;
			}
		}
		else
		{
			componentInChildren.text = LanguageManager.Instance.GetTextValue("Menu.MainMenu.NewGame");
		}
		this.isNewGame = !resume;
	}
}
