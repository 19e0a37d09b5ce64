using SmartLocalization;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TruckTrailerDetailMenu : MenuBase
{

	#region TTD_side navigation buttons - change displayed vehicle

	public tk2dUIItem leftButton;
	public tk2dUIItem rightButton;
	public float swipeAngle = 90f;

	#endregion

	#region TTD_buttons - at the bottom of TTD

	//TTD_buy: prompt for buying a vehicle
	public tk2dUIItem buyButton;
	public tk2dUIItem buyButtonDisabled;

	//TTD_upgrade: prompt for upgrading a truck
	public tk2dUIItem upgradeButton;

	//TTD_enter: selects the displayed truck for driving
	public tk2dUIItem enterButton;
	public tk2dUIItem enterButtonDisabled;

	#endregion

	#region TTD_bottom bar: prices and functions

	//TTD_vehicle_type: prefab in the bottom left corner
	public tk2dTextMesh vehicleType;

	//TTD_vehicle_brand: prefab in the bottom left corner
	public tk2dTextMesh vehicleBrand;

	//TTD_price_value: prefab in the bottom left corner
	public tk2dTextMesh price;

	//TTD_deposit_value: prefab in the bottom left corner
	public tk2dTextMesh bankBalance;

	//TTD_locked: prefab in the top right corner
	public GameObject lockedLayer;

	#endregion

	#region TTD_middle bar: info about the truck

	//TTD_power_value: prefab in the middle bar
	public tk2dTextMesh truckPower;

	//TTD_force_value: prefab in the middle bar
	public tk2dTextMesh truckForce;

	//TTD_weight_value: prefab in the middle bar
	public tk2dTextMesh truckWeight;

	//TTD_consumption_value: prefab in the middle bar
	public tk2dTextMesh truckConsumption;

	//TTD_capacity_value: prefab in the middle bar
	public tk2dTextMesh truckCapacity;

	//TTD_TRAILER_TEXT: Text field that is shown instead of the middle bar when the vehicle is a trailer
	public tk2dTextMesh trailerText;

	#endregion

	//TTD_enter_image: small img representing the currently selected truck
	public tk2dSprite enterImage;

	//TTD_mypic: prefab picture of the truck or the trailer
	public MeshRenderer previewImage;

	enum ButtonState
	{
		BUTTON_BUY,
		BUTTON_UPGRADE,
		BUTTON_DISABLED,
		BUTTON_ENTER,
		BUTTON_ENTER_DISABLED,
		BUTTON_EMPTY
	}

	private TruckTrailerShopListItem_wip activeItem;
	private int currentId;
	private ButtonState buttonState;
	private bool isTruck;
	private int playerMoney;
	private int playerLevel;
	private List<TruckTrailerShopListItem_wip> shopItemList = new List<TruckTrailerShopListItem_wip>();

	private bool enoughMoney()
	{

		if (isTruck)
		{
			return (playerMoney >= activeItem.truckData.buyPrice && !activeItem.truckData.bought) ? true : false;
		}
		else
		{
			return (playerMoney >= activeItem.trailerData.buyPrice && !activeItem.trailerData.bought) ? true : false;
		}
	}

	private bool requiredLevel()
	{
		if (isTruck)
		{
			return (playerLevel >= activeItem.truckData.levelRequirement) ? true : false;
		}
		else
		{
			return (playerLevel >= activeItem.trailerData.levelRequirement) ? true : false;
		}
	}


	protected override void Init()
	{
		base.Init();
		menuState = MenuManager.MenuState.MENU_TRUCKSHOP_DETAIL;
	}

	public override void Close()
	{
		base.Close();

		ExitModeBoughtTruckCongratulation();
	}

	#region swipe

	private void OnEnable()
	{
		Gesture.onSwipeE += OnSwipe;
	}
	private void OnDisable()
	{
		Gesture.onSwipeE -= OnSwipe;
	}

	#endregion

	#region functions

	private void Start()
	{
		leftButton.OnClick += OnNextLeft;
		rightButton.OnClick += OnNextRight;
		buyButton.OnClick += OnBuyNotification;
		enterButton.OnClick += OnEnter;

		buyButtonDisabled.OnClick += OnBuyDisabledNotification;

		//TTD_enter_image: deactivated since it is not yet in use
		enterImage.gameObject.SetActive(false);
	}

	public void InitShop(TruckTrailerShopListItem_wip item, List<TruckTrailerShopListItem_wip> itemList)
	{
		shopItemList = itemList;
		currentId = item.index;
		SetVehicleValues(item);
	}

	private void SetVehicleValues(TruckTrailerShopListItem_wip item)
	{
		PlayerData playerData = DataManager.Instance.playerData;

		isTruck = (item.itemType == TruckTrailerShopListItem_wip.ItemType.TRUCK) ? true : false;
		playerMoney = DataManager.Instance.playerData.money;
		playerLevel = DataManager.Instance.playerData.level;

		//store the values for the whole TTD - used for buy, upgrade and play
		activeItem = item;
		item.updateElement();

		//value for: Title (top), mainText(center), button
		//TTD_top: brand
		vehicleBrand.text = (isTruck) ? item.truckData.vendor + " " + item.truckData.name : item.trailerData.Name;

		//TTD_bottom left: vehicleType
		vehicleType.text = (isTruck) ?
			LanguageManager.Instance.GetTextValue("TruckShop.VehicleType.Truck") :
			LanguageManager.Instance.GetTextValue("TruckShop.VehicleType.Trailer");

		//TTD_bottom mid: price
		price.text =
			(isTruck) ?
				item.truckData.bought || playerData.selectedTruck == item.truckData ?
					LanguageManager.Instance.GetTextValue("TruckShop.Vehicle.Bought") :
				    SettingData.BuildCurrencyString(item.truckData.buyPrice) :
				(item.trailerData.bought) ?
					LanguageManager.Instance.GetTextValue("TruckShop.Vehicle.Bought") :
					string.Format(SettingData.Cur, item.trailerData.buyPrice.ToString());

		//TTD_bottom right: bank balance
		bankBalance.text = SettingData.BuildCurrencyString(DataManager.Instance.playerData.money);

		//TTD_top left: Lock Layer is deactivated as default an is set later if needed
		lockedLayer.SetActive(false);

		Material truckPicture;
		if (isTruck)
		{
			if (!requiredLevel())
			{
				lockedLayer.SetActive(true);
			}

			//TTD_mypic
			truckPicture = Resources.Load<Material>("Trucks/pictures/Materials/mat_" + item.truckData.previewResource);
			previewImage.renderer.material = truckPicture;
			//scale: not necessary since the model is not generic
			previewImage.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);

			//TTD OK (dependend of the vehicle type truck/ trailer)
			//ButtonState logic
			if (item.truckData.name == "F8" && playerData.selectedTruck.name != "F8")
			{
				buttonState = ButtonState.BUTTON_ENTER;
			}
			else if (enoughMoney() && ((!item.truckData.bought || !item.truckData.unlocked) && playerData.selectedTruck != item.truckData && requiredLevel()))
			{
				//not selected and enough money so you can buy it - have to have the required level
				buttonState = ButtonState.BUTTON_BUY;
			}
			else if (item.truckData.bought && playerData.selectedTruck != item.truckData)
			{//bought but not selected so you can Play
				buttonState = ButtonState.BUTTON_ENTER;
			}
			else if (playerData.selectedTruck == item.truckData)
			{
				buttonState = ButtonState.BUTTON_ENTER_DISABLED;
			}
			else
			{
				buttonState = ButtonState.BUTTON_DISABLED;
			}

			//TTD_middle_bar: get the related objects of the truckPower and activate them
			truckPower.transform.parent.gameObject.SetActive(true);

			//TTD_middle_bar: deactivate the text field
			trailerText.gameObject.SetActive(false);

			//TTD_middle_bar: set the truckPower value
			truckPower.text = item.truckData.power[item.truckData.upgradedLevel]
				+ " " + LanguageManager.Instance.GetTextValue("TruckShop.Unit.Power");

			if (item.truckData.force[item.truckData.upgradedLevel] != -1)
			{
				truckForce.text = item.truckData.force[item.truckData.upgradedLevel] + " " + LanguageManager.Instance.GetTextValue("TruckShop.Unit.Force");
			}
			else
			{
				truckForce.text = LanguageManager.Instance.GetTextValue("TruckShop.Unit.NoValue");
			}

			//TTD_middle_bar: set the weight value
			truckWeight.text = item.truckData.weight[item.truckData.upgradedLevel]
				+ " " + LanguageManager.Instance.GetTextValue("TruckShop.Unit.Weight");

			//TTD_middle_bar: set the consumption value
			truckConsumption.text = item.truckData.consumption[item.truckData.upgradedLevel]
				+ " " + LanguageManager.Instance.GetTextValue("TruckShop.Unit.Consumption.Metric");

			if (item.truckData.capacity[item.truckData.upgradedLevel] != "-1")
			{
				truckCapacity.text = item.truckData.capacity[item.truckData.upgradedLevel];
			}
			else
			{
				truckCapacity.text = LanguageManager.Instance.GetTextValue("TruckShop.Unit.NoValue");
			}
		}
		else
		{
			//TTD_mypic
			truckPicture = Resources.Load<Material>("Trailers/pictures/Materials/mat_trailer_" + item.trailerData.previewResource);
			previewImage.renderer.material = truckPicture;
			previewImage.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

			//is trailer unlocked?
			if (!item.RequirementsMatched)
			{
				lockedLayer.SetActive(true);
			}

			//TTD_buy: ButtonState logic
			if (enoughMoney() && item.RequirementsMatched && !item.AlreadyBought)
			{
				buttonState = ButtonState.BUTTON_BUY;
			}
			else if (item.trailerData.bought)
			{
				buttonState = ButtonState.BUTTON_EMPTY;
			}
			else
			{
				buttonState = ButtonState.BUTTON_DISABLED;
			}

			//TTD_middle_bar: deactivate the whole part
			truckPower.transform.parent.gameObject.SetActive(false);

			//TTD_middle_bar: set the text field as active
			trailerText.gameObject.SetActive(true);
			trailerText.text = item.trailerData.Description;
		}

		SetButtons();
	}

	private void SetButtons()
	{
		DisableAllButtons();

		Debug.Log(buttonState);
		switch (buttonState)
		{
			//TTD_Buy: logic with button status
			case ButtonState.BUTTON_BUY:
				buyButton.gameObject.SetActive(true);
				break;

			//TTD_enter: logic with upgrade  + Play
			case ButtonState.BUTTON_ENTER:
				enterButton.gameObject.SetActive(true);
				break;

			case ButtonState.BUTTON_UPGRADE:
				upgradeButton.gameObject.SetActive(true);
				break;

			case ButtonState.BUTTON_DISABLED:
				buyButtonDisabled.gameObject.SetActive(true);
				break;

			case ButtonState.BUTTON_ENTER_DISABLED:
				enterButtonDisabled.gameObject.SetActive(true);
				break;
		}
	}

	private void DisableAllButtons()
	{
		buyButton.gameObject.SetActive(false);
		buyButtonDisabled.gameObject.SetActive(false);
		upgradeButton.gameObject.SetActive(false);
		enterButton.gameObject.SetActive(false);
		enterButtonDisabled.gameObject.SetActive(false);
	}

	#endregion

	#region navigation buttons - change displayed vehicle

	private void OnNextRight()
	{
		//check if user navigated to a trailer at ModeBought is active
		ExitModeBoughtTruckCongratulation();

		if (currentId < shopItemList.Count - 1)
		{
			currentId++;
			TruckTrailerShopListItem_wip item = shopItemList.Find(x => x.index == currentId);
			SetVehicleValues(item);
		}
		else
		{
			currentId = 0;
			TruckTrailerShopListItem_wip item = shopItemList.Find(x => x.index == currentId);
			SetVehicleValues(item);
		}
	}

	private void OnNextLeft()
	{
		//check if user navigated to a trailer at ModeBought is active
		ExitModeBoughtTruckCongratulation();

		if (currentId > 0)
		{
			currentId--;
			TruckTrailerShopListItem_wip item = shopItemList.Find(x => x.index == currentId);
			SetVehicleValues(item);
		}
		else
		{//if the id is 0 -> directing to the last in the list
			currentId = shopItemList.Count - 1;
			TruckTrailerShopListItem_wip item = shopItemList.Find(x => x.index == currentId);
			SetVehicleValues(item);
		}
	}

	private void OnSwipe(SwipeInfo swipeInfo)
	{
		if (menuManager.state == menuState)
		{
			float angle = Mathf.Abs(swipeAngle / 2);
			float swipeAngleOrigin = swipeInfo.angle;
			float startPointX = swipeInfo.startPoint.x;
			float startPointY = swipeInfo.startPoint.y;

			if (startPointY < Screen.height * 0.33f && startPointX > Screen.width * 0.75f)
			{
				return;
			}

			if ((swipeAngleOrigin >= 0f && swipeAngleOrigin < angle) || (swipeAngleOrigin < 360f && swipeAngleOrigin > 360f - angle))
			{
				OnNextLeft();
			}
			else if ((swipeAngleOrigin <= 180 && swipeAngleOrigin > 180f - angle) || (swipeAngleOrigin > 180 && swipeAngleOrigin < 180f + angle))
			{
				OnNextRight();
			}
		}
	}

	#endregion

	#region buttons - at the bottom of TTD

	private void OnBuyNotification()
	{
		if (isTruck)
		{
			TruckShopOnBuyTruckNotification();
		}
		else
		{
			TruckShopOnBuyTrailerNotification();
		}
	}

	private void OnBuyDisabledNotification()
	{
		TruckShopNeededRequirementsNotification();
	}

	//TTD_buy: button logic making the purchase
	private void OnBuy()
	{
		if (isTruck) //if Truck else Trailer
		{
			activeItem.truckData.bought = true;
			PlayerData.TakeMoney(activeItem.truckData.buyPrice, PlayerData.SPEND_TYPE.TRUCK);

			if (DataManager.Instance.trucks.FindAll(x => x.bought).Count == 1)//check if it is the first and show the congratulation if yes
			{
				Notifications.BoughtTruckCongratulationNotification();
			}

			AnalyticsIntegration.PushTransaction(activeItem.truckData.name, "Truck Shop");

			int secondsSinceCreated = (int)UnbiasedTime.Instance.Now().Subtract(new DateTime(1970, 1, 1)).TotalSeconds - DataManager.Instance.playerData.dateCreated;
			AnalyticsIntegration.PushEvent("Truck Acquisitions", activeItem.truckData.vendor + " - " + activeItem.truckData.name, AnalyticsIntegration.ResolveNiceTime(secondsSinceCreated), 0);
		}
		else
		{
			activeItem.trailerData.bought = true;
			PlayerData.TakeMoney(activeItem.trailerData.buyPrice, PlayerData.SPEND_TYPE.TRAILER);
			DataManager.Instance.achievements.CheckTrailers();

			AnalyticsIntegration.PushTransaction(activeItem.trailerData.name, "Truck Shop");

			int secondsSinceCreated = (int)UnbiasedTime.Instance.Now().Subtract(new DateTime(1970, 1, 1)).TotalSeconds - DataManager.Instance.playerData.dateCreated;
			AnalyticsIntegration.PushEvent("Trailer Acquisitions", activeItem.trailerData.name, AnalyticsIntegration.ResolveNiceTime(secondsSinceCreated), 0);
		}

		DataManager.Instance.SaveCurrentGame(false);
		SetVehicleValues(activeItem);

	}

	private void OnEnter()
	{
		ExitModeBoughtTruckCongratulation();

		DataManager.Instance.playerData.selectedTruck = activeItem.truckData;
		DataManager.Instance.SaveCurrentGame(false);
		SetVehicleValues(activeItem);

		buttonState = ButtonState.BUTTON_ENTER_DISABLED;
		SetButtons();
		updateElement();

		LoadingManager.Instance.reloadDrivingMode = true;
		Notifications.TryToFireRateUsPopup();
	}

	//TTD_upgrade: button (currently not in use)
	private void OnUpgrade()
	{
		//not used at the moment
	}

	#endregion

	#region notifications - if you have to

	private void TruckShopOnBuyTruckNotification()
	{
		string returnString = LanguageManager.Instance.GetTextValue("TruckShop.BuyPopup.Text");
		returnString = returnString.Replace("{0}", activeItem.truckData.name);
		returnString = returnString.Replace("{1}", SettingData.BuildCurrencyString(activeItem.truckData.buyPrice));

		(menuManager as MenuManagerMain).genericPopup.InitWithLeftRightButtons(
			LanguageManager.Instance.GetTextValue("TruckShop.BuyPopup.Title"),
			returnString,
			LanguageManager.Instance.GetTextValue("Button.Yes"),
			LanguageManager.Instance.GetTextValue("Button.No"),
			false);

		(menuManager as MenuManagerMain).genericPopup.OnLeft = new PopupGenericMenu.PopupCallback(OnBuy);

		menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
	}

	private void TruckShopOnSellTruckNotification()
	{
	}

	private void TruckShopOnBuyTrailerNotification()
	{
		string returnString = LanguageManager.Instance.GetTextValue("TrailerShop.BuyPopup.Text");
		returnString = returnString.Replace("{0}", activeItem.trailerData.shortName);
		returnString = returnString.Replace("{1}", SettingData.BuildCurrencyString(activeItem.trailerData.buyPrice));

		(menuManager as MenuManagerMain).genericPopup.InitWithLeftRightButtons(
			LanguageManager.Instance.GetTextValue("TrailerShop.BuyPopup.Title"),
			returnString,
			LanguageManager.Instance.GetTextValue("Button.Yes"),
			LanguageManager.Instance.GetTextValue("Button.No"),
			false);

		(menuManager as MenuManagerMain).genericPopup.OnLeft = new PopupGenericMenu.PopupCallback(OnBuy);


		menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
	}

	private void TruckShopOnUpgradeTruckNotification(TruckData truckItem)
	{
	}

	//TTD_buy_disabled: notification button function
	private void TruckShopNeededRequirementsNotification()
	{
		if (!enoughMoney() && requiredLevel() && !activeItem.AlreadyBought)
		{
			Notifications.NotEnoughMoneyNotification();
		}
		else
		{
			string title;
			string mainText;

			//only for buy buttons (inactiv) level and trailer ->own
			if (!requiredLevel() && !activeItem.AlreadyBought)
			{
				//TTD_top: title
				title = LanguageManager.Instance.GetTextValue("TruckShop.Notification.Requirements.Title.Level");

				//TTD_center: mainText
				mainText = LanguageManager.Instance.GetTextValue("TruckShop.Notification.Requirements.Text.Level");
				mainText = mainText.Replace("{0}", activeItem.RequiredLevel.ToString());
				mainText = (isTruck) ? mainText.Replace("{1}", activeItem.truckData.name) : mainText.Replace("{1}", activeItem.trailerData.Name);

				//TTD_button
				menuManager.genericPopup.InitWithCenterButton(
					title,
					mainText,
					LanguageManager.Instance.GetTextValue("Button.Ok"),
					false);

				menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
			}
			else if (!activeItem.RequirementsMatched && !isTruck)
			{
				int num = DataManager.Instance.trucks.FindAll(x => x.bought).Count;

				//in the notification -> count = sum of needed trucks - sum of owned trucks
				int count = activeItem.trailerData.requiredTrucks[0] - num;

				//TTD_top: headline
				title = LanguageManager.Instance.GetTextValue("TruckShop.Notification.Requirements.Title.Trailer");

				mainText = LanguageManager.Instance.GetTextValue("TruckShop.Notification.Requirements.Text.Trailer")
					.Replace("{0}", count.ToString())
					.Replace("{1}", activeItem.trailerData.Name);

				//TTD_button
				menuManager.genericPopup.InitWithCenterButton(title,
					mainText,
					LanguageManager.Instance.GetTextValue("Button.Ok"),
					false);

				menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
			}
		}
	}

	#endregion

	private void OpenShopMenu()
	{
		menuManager.OpenMenu(MenuManager.MenuState.MENU_MAIN_MENU, true);
		menuManager.OpenSubMenu(MenuManager.MenuState.MENU_SHOP, MenuManager.MenuState.DEFAULT);
	}

	public void EnterModeBoughtTruckCongratulation()
	{
		enterButton.GetComponent<ButtonPulsar>().StartPulse();
	}

	public void ExitModeBoughtTruckCongratulation()
	{
		enterButton.GetComponent<ButtonPulsar>().StopPulse(false);
	}

}
