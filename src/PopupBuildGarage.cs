/*
 * Offers to build a garage in a chosen city at GarageData.BuildCost and, on success, opens the
 * garage menu for the new garage. SetCity must be called before the popup is shown, because
 * updateElement reads the city's name.
 */
using MenuState = MenuManager.MenuState;
using UnityEngine;
using SmartLocalization;

public class PopupBuildGarage : PopupMenu
{
	public tk2dTextMesh headline;
	public tk2dUIItem buildButton;
	public tk2dTextMesh buildLabel;
	public tk2dTextMesh buildLabelPrice;
	public tk2dTextMesh buildText;
	private CityData cityData;

	//----------------------------------------------------------------------------/
	// Init
	//----------------------------------------------------------------------------/
	protected override void Init()
	{
		// The state is assigned before the base initialisation runs.
		menuState = MenuState.POPUP_BUILDGARAGE;
		base.Init();
		buildButton.OnClick += ClickedBuild;
	}

	public void ClickedBuild()
	{
		// The money is taken first. Only if TakeMoney succeeds is the popup closed, the garage
		// created for cityData and saved, the menus and map refreshed and the garage menu opened
		// on the new garage. On failure, only an error is logged.
		if(PlayerData.TakeMoney(GarageData.BuildCost, PlayerData.SPEND_TYPE.BUILD_GARAGE, PlayerData.WeeklyBillTransaction.OTHER_EXPENCES))
		{
			menuManager.CloseMenu(MenuState.POPUP_BUILDGARAGE, false);

			GarageData currentGarageData = GarageData.BuildGarage(cityData);
			DataManager.Instance.SaveCurrentGame(false);

			UpdateMenus();
			mapViewer.UpdateMap();

			(menuManager as MenuManagerMain).garageMenu.SetGarage(currentGarageData);
			menuManager.OpenSubMenu(MenuState.MENU_CITY_GARAGE);
		}
		else 
		{
			Debug.LogError("Couldnt build Garage - check Button conditions");
		}
	}

	//----------------------------------------------------------------------------/
	// Interface
	//----------------------------------------------------------------------------/
	public void SetCity(CityData cityData)
	{
		this.cityData = cityData;
		updateElement();
	}

	//----------------------------------------------------------------------------/
	// Updates
	//----------------------------------------------------------------------------/
	public override void updateElement()
	{
		base.updateElement();

		headline.text = LanguageManager.Instance.GetTextValue("Garage.BuildGaragePopup.Title");
		headline.Commit();

		buildLabel.text = LanguageManager.Instance.GetTextValue("Garage.BuildGaragePopup.Build");
		buildLabel.Commit();

		buildLabelPrice.text = SettingData.BuildCurrencyString(GarageData.BuildCost);
		buildLabelPrice.Commit();

		// {0} in the localized text becomes the city name.
		buildText.text = LanguageManager.Instance.GetTextValue("Garage.BuildGaragePopup.Text").Replace("{0}",(cityData.Name));
		buildText.Commit();
	}
}
