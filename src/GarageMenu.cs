/*
 * Shows one garage's city, value, sell and move prices and a row of driver slots, and turns slot
 * and button clicks into garage upgrades, driver hiring, driver details and selling. SetGarage
 * stores the GarageData that every other method reads, so it must be called before the menu is
 * refreshed or clicked. CycleThroughGarages swaps that garage for its neighbour in DataManager's
 * garage list. Start wires the menu's own buttons, and Init gives each slot its index and the
 * three slot callbacks. After a purchase or sale, the handlers save the game and then redraw this
 * menu, the status info and other menus through UpdateMenus.
 */
using MenuState = MenuManager.MenuState;
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class GarageMenu : RightSidedMenu 
{
	public tk2dTextMesh cityname;
	public GameObject hqSprite;
	public Transform upperLeftCorner;
	public Transform cityNamePos;
	public tk2dTextMesh worth;
	/// <summary>
	/// One slot per door, in display order. Index 1 is hard-coded as the tutorial blink target, so
	/// at least two slots are needed.
	/// </summary>
	public GarageDriverSlot[] garageSlots;

	public tk2dUIItem buttonNext;
	public tk2dUIItem buttonPrev;
	public tk2dUIItem moveButton;
	public tk2dUIItem sellButton;
	public tk2dUIItem closeButton;

	public tk2dTextMesh moveButtonLabel;
	public tk2dTextMesh moveButtonLabelPrice;

	public tk2dTextMesh sellButtonLabel;
	public tk2dTextMesh sellButtonLabelPrice;

	/// <summary>
	/// This is the garage currently shown. It is set through SetGarage and read by every click
	/// handler and by updateElement.
	/// </summary>
	private GarageData garageData;

	//----------------------------------------------------------------------------/
	// Init
	//----------------------------------------------------------------------------/
	private void Start() 
	{
		sellButton.GetComponent<GUIButton>().OnClick += ClickedSellGarage;
		closeButton.OnClick += ClickedClose;
		buttonNext.OnClick += ClickedCycleRight;
		buttonPrev.OnClick += ClickedCycleLeft;
	}

	protected override void Init()
	{
		base.Init();

		for (int i = 0; i < garageSlots.Length; i++)
		{
			// The slot passes this index back through its callbacks.
			garageSlots[i].slotNum = i;
			garageSlots[i].OnBuySlot = ClickedBuySlot;
			garageSlots[i].OnHireDriver = ClickedHireDriver;
			garageSlots[i].OnShowDriver = ClickedShowDriver;
		}

		menuState = MenuState.MENU_CITY_GARAGE;
		menuType = MenuType.RIGHTSIDE;
	}

	//----------------------------------------------------------------------------/
	// Buttons
	//----------------------------------------------------------------------------/
	private void ClickedBuySlot(int slotNum)
	{
		// Upgrade reports whether it succeeded. Only on success is the game saved and the status
		// bar, other menus and these slots redrawn, so the newly opened slot appears. On failure,
		// only the not-enough-money notice is shown.
		if (garageData.Upgrade())
        {
            DataManager.Instance.SaveCurrentGame(false);
			(menuManager as MenuManagerMain).statusInfo.updateElement();
			UpdateMenus();
			updateElement();
		}
        else 
        {
			Notifications.NotEnoughMoneyNotification();
		}

		// Any blink is stopped first. The first call ever then starts the tutorial blink on slot 1
		// and sets the flag, so later calls leave the blink stopped.
		ExitModeGarageTutorial();
		if (!Notifications.AlreadyDoneBuySlotTutorial) 
		{
			EnterModeGarageTutorial();
			Notifications.AlreadyDoneBuySlotTutorial = true;
		}
	}
	
	private void ClickedHireDriver(int slotNum)
	{
		// The slot index is not used, so the driver selection menu is not told which slot was
		// clicked.
		menuManager.OpenSubMenu(MenuState.MENU_HIRE_DRIVER);

		if(!Notifications.AlreadyDoneSelectDriverNotification)
			Notifications.SelectDriverSMVNotification();

		ExitModeGarageTutorial();
	}

	private void HiredDriver()
	{
		// Takes the first driver in DataManager's list whose hired is false and charges a fixed
		// 500. On success, the driver is tied to this garage, the game saved, the driver placed on
		// the map and the menus redrawn.
		DriverData driver = DataManager.Instance.drivers.Find(x => x.hired == false);
		if(PlayerData.TakeMoney(500, PlayerData.SPEND_TYPE.HIRE_DRIVER, PlayerData.WeeklyBillTransaction.OTHER_EXPENCES)) {
			driver.HireDriver(garageData);
			DataManager.Instance.SaveCurrentGame(false);

			// Update Status Info
			mapViewer.createDriver (driver);
            (menuManager as MenuManagerMain).garageMenu.updateElement();
			(menuManager as MenuManagerMain).statusInfo.updateElement();
			UpdateMenus();
		}
        else 
        {
            Debug.LogError("Cant complete purchase! - there must be a bug!");
        }
	}

	private void ClickedShowDriver(int slotNum)
	{
		// The slot's driverData is the driver that updateElement passed to ActivateShow for that
		// slot.
		DriverData driver = garageSlots[slotNum].driverData;
		(menuManager as MenuManagerMain).driversMenu.SetDriver(driver);
		menuManager.OpenSubMenu(MenuState.MENU_DRIVER);

		if(!Notifications.AlreadyDoneAssignJobTutorial)
		{
			Notifications.AlreadyDoneAssignJobTutorial = true;
			(menuManager as MenuManagerMain).driversMenu.EnterModeAssignJobTutorial();
		}

		// Centres the map camera on the map object for the shown driver.
		MapDriver md = mapViewer.GetMapDriver(driver);
		mapViewer.SetCameraTarget(md.position);
	}

	private void ClickedSellGarage()
	{
		string headline = LanguageManager.Instance.GetTextValue("Garage.Popup.Sell.Headline");
		string text = LanguageManager.Instance.GetTextValue("Garage.Popup.Sell.Text");
		// The localized text holds {0} and {1} placeholders, which are filled with the city name
		// and the formatted sell amount.
		text = text.Replace("{0}",garageData.city.Name);
		text = text.Replace("{1}",SettingData.BuildCurrencyString(garageData.SellAmount));

		(menuManager as MenuManagerMain).genericPopup.InitWithLeftRightButtons(headline, text, LanguageManager.Instance.GetTextValue("Button.Yes"), LanguageManager.Instance.GetTextValue("Button.Cancel"), false);
		(menuManager as MenuManagerMain).genericPopup.OnLeft = ConfirmedSellGarage;
		(menuManager as MenuManagerMain).genericPopup.OnRight = CancelSellGarage;
		// The callbacks are assigned after InitWithLeftRightButtons because that call clears every
		// popup callback. Left (Yes) confirms the sale and right (Cancel) closes the popup.
		menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC);
	}

	private void CancelSellGarage()
	{
		menuManager.CloseMenu(MenuManager.MenuState.POPUP_GENERIC, false);
	}

	private void ConfirmedSellGarage()
	{
		// The garage menu closes before the sale. Each driver that GetDriverInGarage returns for
		// this garage then loses its job, is dismissed and is removed from the map. After that,
		// the map, city menu and other menus are refreshed and the game saved.
		menuManager.CloseMenu(MenuState.MENU_CITY_GARAGE, false);
		garageData.Sell();
		List<DriverData> driversInGarage = DriverData.GetDriverInGarage(garageData);
		for (int i = 0; i < driversInGarage.Count; i++)
		{
			DriverData dData = driversInGarage[i];
			dData.RemoveJob();
			dData.DismissDriver();
			mapViewer.removeDriver(dData);
		}
		mapViewer.UpdateMap();

		(menuManager as MenuManagerMain).cityMenu.updateElement();
		UpdateMenus();
        DataManager.Instance.SaveCurrentGame(false);
	}

	private void ClickedClose()
	{
		// Closes only when the garage menu is the current state, so a click while a submenu is on
		// top does nothing.
		if (menuManager.state == menuState)
		{
			menuManager.CloseMenu(menuState, false);
			ExitModeGarageTutorial();
		}
	}

	protected override void ClickBack() 
	{
		base.ClickBack();
		ExitModeGarageTutorial();
	}

	//----------------------------------------------------------------------------/
	// Cycle
	//----------------------------------------------------------------------------/
	private void ClickedCycleLeft()
	{
		CycleThroughGarages(-1);
	}

	private void ClickedCycleRight()
	{
		CycleThroughGarages(1);
	}

	//----------------------------------------------------------------------------/
	// Interface
	//----------------------------------------------------------------------------/
	public void SetGarage(GarageData garageData)
	{
		this.garageData = garageData;
		updateElement();
	}

	private void CycleThroughGarages(int dir)
	{
		List<GarageData> garages = DataManager.Instance.garages;
		// The index wraps at both ends. With three garages, index 0 and dir -1 gives -1, which
		// becomes 2; index 2 and dir +1 gives 3, which becomes 0. A garage not in the list has an
		// IndexOf of -1, so dir +1 lands on 0.
		int idx = garages.IndexOf(garageData);
		idx += dir;

		if (idx < 0)
			idx = garages.Count - 1;
		else if (idx >= garages.Count)
			idx = 0;

		GarageData newGarageData = garages[idx];
		// The matching city is selected on the map before the menu switches to the new garage.
		MapCity newMapCity = mapViewer.GetMapCity(newGarageData.city);
		newMapCity.Select();
			
		SetGarage(newGarageData);
		updateElement();
	}

	//----------------------------------------------------------------------------/
	// Update GarageMenu
	//----------------------------------------------------------------------------/
	public override void updateElement()
	{
		cityname.text = garageData.city.name;
		cityname.Commit();

		// The headquarters shows the HQ sprite, puts the name at cityNamePos and disables its sell
		// button. Any other garage uses the upper-left position and can be sold.
		if (garageData.Equals(DataManager.Instance.playerData.headquarter))
		{
			hqSprite.SetActive(true);
			cityname.gameObject.transform.position = cityNamePos.position;
			sellButton.GetComponent <GUIButton>().enabled = false;
		}
		else
		{
			hqSprite.SetActive(false);
			cityname.gameObject.transform.position = upperLeftCorner.position;
			sellButton.GetComponent <GUIButton>().enabled = true;
		}

		worth.text = SettingData.BuildCurrencyString(garageData.WorthAmount);
		sellButtonLabel.text = LanguageManager.Instance.GetTextValue ("Garage.Button.Sell");
		sellButtonLabelPrice.text = SettingData.BuildCurrencyString(garageData.SellAmount);
		moveButtonLabel.text = LanguageManager.Instance.GetTextValue ("Garage.Button.Move");
		moveButtonLabelPrice.text = SettingData.BuildCurrencyString(garageData.MoveAmount);

		// The cycle buttons are enabled only when GarageData.GetNextId() returns 2 or more.
		if (GarageData.GetNextId() < 2)
		{
			buttonNext.GetComponent<GUIButton>().enabled = false;
			buttonPrev.GetComponent<GUIButton>().enabled = false;
		}
		else
		{
			buttonNext.GetComponent<GUIButton>().enabled = true;
			buttonPrev.GetComponent<GUIButton>().enabled = true;
		}

		List<DriverData> driversInGarage = DriverData.GetDriverInGarage(garageData);
		int driverInGarageCnt = driversInGarage.Count;
		int driversArrayOffset = 0;
		
		// In the headquarters the player takes slot 0, so the occupied count grows by one and the
		// driver indexes shift down by one. Example: at level 3 with one driver, slot 0 shows the
		// player, slot 1 shows driversInGarage[0] and slot 2 offers hiring.
		if(garageData.Equals(DataManager.Instance.playerData.headquarter))
		{
			driverInGarageCnt++;
			driversArrayOffset = -1;
		}
		
		for (int i = 0; i < garageSlots.Length; i++)
		{
			// Every slot is reset first. Slot 0 also hides the player sprite, so switching from
			// the headquarters to another garage does not leave the sprite showing.
			garageSlots[i].HideButtons();
			garageSlots[i].closedDoor.SetActive(false);
			
			if(i == 0){
				garageSlots[i].doorPlayerSprite.gameObject.SetActive(false);
				garageSlots[i].doorSprite.SetSprite("garage_truck");
			}

			// Slots below level are open. Occupied slots show a driver, the first free slot offers
			// hiring and the rest stay empty.
			if (i < garageData.level)
			{
				// hier driver eingeben
				if(i < driverInGarageCnt){
					garageSlots[i].doorSprite.SetSprite("garage_truck");
					if(!garageData.Equals(DataManager.Instance.playerData.headquarter) || i > 0){
						garageSlots[i].ActivateShow(driversInGarage[i+driversArrayOffset]);
					}
					else{
						garageSlots[i].doorSprite.SetSprite("transparent");
						garageSlots[i].doorPlayerSprite.gameObject.SetActive(true);
					}
				}
				else if (i == driverInGarageCnt)
				{
					// Slot Active but empty, allow hiring driver here
					garageSlots[i].closedDoor.SetActive(false);
					garageSlots[i].doorSprite.SetSprite("transparent");
					garageSlots[i].ActivateHire();
				}
				else
				{
					// Slot Active but empty
					garageSlots[i].closedDoor.SetActive(false);
					garageSlots[i].doorSprite.SetSprite("transparent");
				}
			}
			else
			{
				// Slot is locked, buy buy buy!
				garageSlots[i].doorSprite.SetSprite("transparent");
				garageSlots[i].closedDoor.SetActive(true);
				// Only the first locked slot, at index level, offers a purchase, priced from the
				// upgrade cost table at that level. Example: at level 2, slot 2 costs
				// GD_GARAGE_UPGRADE_COSTS[2], while slots 3 and up show only a closed door.
				if (i == garageData.level) garageSlots[i].ActivateBuySlot(Props.GD_GARAGE_UPGRADE_COSTS[garageData.level]);
			}
		}
	}

	public override void Open()
	{
		base.Open();
		// On opening, the camera moves to the map's last selected city.
		mapViewer.SetCameraTarget(mapViewer.lastCitySelected.position);
	}

	public void EnterModeGarageTutorial() 
	{
		garageSlots[1].Blink();
	}

	public void ExitModeGarageTutorial() 
	{
		garageSlots[1].StopBlinking();
	}
}
