/*
 * A headquarter-selection prompt menu. It places the player's truck at a fixed city on init and
 * shows a text that can be set with or without opening the menu.
 */
using UnityEngine;

public class HelperText : MenuBase
{
	public tk2dTextMesh textMesh;

	protected override void Init()
	{
		base.Init();
		// The city list must contain an entry with this name. Otherwise Find returns null and
		// reading position throws.
		DataManager.Instance.playerData.truckPosition = DataManager.Instance.cities.Find((CityData x) => x.name == "Frankfurt").position;
		menuState = MenuManager.MenuState.MENU_CHOOSE_HEADQUARTER;
	}

	private void Update()
	{
		// The back button only shows a notification while this menu is the active state.
		if (MenuBase.IsAndroidBackButtonPressed() && menuManager.state == menuState)
		{
			Notifications.ForceToChooseHQNotification();
		}
	}

	public void InitWithText(string infotext = "")
	{
		textMesh.text = infotext;
		textMesh.Commit();
	}

	public void OpenWithMessage(string infotext = "")
	{
		Open();
		// An empty argument keeps the previous text. InitWithText, by contrast, always overwrites
		// it.
		if (infotext != string.Empty)
		{
			textMesh.text = infotext;
			textMesh.Commit();
		}
	}
}
