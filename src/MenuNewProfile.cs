/*
 * Company naming (MENU_NEW_PROFILE), opened once MapCity.ClickedChooseHeadquarter has set
 * HeadQuarterKandidate. Confirming a name builds the headquarters in that city, creates the
 * profile, saves and opens the map (MENU_GAME); an empty name is refused with the notification
 * kept for it. Back returns to choosing the headquarters.
 */
using UnityEngine;
using SmartLocalization;

public class MenuNewProfile : MenuBase
{
	public tk2dUIItem confirmButton;
	public tk2dUITextInput companyNameInput;
	public tk2dTextMesh titleText;
	public tk2dTextMesh headquarterText;

	[HideInInspector]public MapCity HeadQuarterKandidate;

	protected override void Init()
	{
		base.Init();
		menuState = MenuManager.MenuState.MENU_NEW_PROFILE;
		confirmButton.OnClick += ClickedConfirm;
	}

	public override void updateElement()
	{
		base.updateElement();

		titleText.text = LanguageManager.Instance.GetTextValue("Menu.NewProfile.Title");
		titleText.Commit();

		string cityName = HeadQuarterKandidate != null ? HeadQuarterKandidate.cityData.Name : string.Empty;
		headquarterText.text = LanguageManager.Instance.GetTextValue("Menu.NewProfile.Headquarter").Replace("{0}", cityName);
		headquarterText.Commit();
	}

	private void ClickedConfirm()
	{
		string companyName = companyNameInput.Text;
		if (companyName.Length < 1)
		{
			Notifications.ForgotToInsertNameNotification();
			return;
		}

		// CreateProfile puts the truck at the headquarters, so that is built first. The headquarters'
		// city is open from the start: the map's tutorial asks the player to select it.
		GarageData.BuildHeadquarter(HeadQuarterKandidate.cityData);
		HeadQuarterKandidate.cityData.unlocked = true;
		PlayerData.CreateProfile(companyName);
		DataManager.Instance.SaveCurrentGame(false);

		menuManager.OpenMenu(MenuManager.MenuState.MENU_GAME);
		// The markers were last drawn while the profile was unfinished (truck hidden, cities closed).
		mapViewer.UpdateMap();
	}

	protected override void ClickBack()
	{
		if (menuManager.state == menuState)
		{
			DataManager.Instance.playerData.tutorialState = PlayerData.TutorialState.HEADQUARTER;
			menuManager.OpenMenu(MenuManager.MenuState.MENU_CHOOSE_HEADQUARTER);
		}
	}
}
