/*
 * Company main menu (MENU_MAIN_MENU), opened from the map's menu button. Its buttons open the
 * settings, the company overview, the truck and trailer shop and the bank shop as sub menus of
 * MENU_MAIN_MENU; close and back return to the map (MENU_GAME).
 */
using UnityEngine;

public class MainMenu : MenuBase
{
	public tk2dUIItem settingsButton;
	public tk2dUIItem companyButton;
	public tk2dUIItem truckShopButton;
	public tk2dUIItem shopButton;
	public tk2dUIItem closeButton;

	protected override void Init()
	{
		base.Init();
		menuState = MenuManager.MenuState.MENU_MAIN_MENU;

		settingsButton.OnClick += ClickedSettings;
		companyButton.OnClick += ClickedCompany;
		truckShopButton.OnClick += ClickedTruckShop;
		shopButton.OnClick += ClickedShop;
		closeButton.OnClick += ClickedClose;
	}

	private void ClickedSettings()
	{
		menuManager.OpenSubMenu(MenuManager.MenuState.MENU_SETTINGS, menuState);
	}

	private void ClickedCompany()
	{
		menuManager.OpenSubMenu(MenuManager.MenuState.MENU_COMPANY, menuState);
	}

	private void ClickedTruckShop()
	{
		menuManager.OpenSubMenu(MenuManager.MenuState.MENU_TRUCKSHOP, menuState);
	}

	private void ClickedShop()
	{
		menuManager.OpenSubMenu(MenuManager.MenuState.MENU_SHOP, menuState);
	}

	private void ClickedClose()
	{
		menuManager.OpenMenu(MenuManager.MenuState.MENU_GAME, false);
	}

	protected override void ClickBack()
	{
		// The main menu is the bottom of its stack, so back goes to the map instead of closing it.
		if (menuManager.state == menuState)
		{
			ClickedClose();
		}
	}
}
