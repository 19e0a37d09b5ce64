/*
 * Shows the trucks from DataManager one at a time as 3D previews under previewPosition. Init
 * builds one TruckInfo per truck, Open shows the first, and Close destroys every preview. Buying
 * runs in two steps: the buy button opens the hire-driver submenu, and that menu's OnDriverHired
 * callback runs CompletePurchase. CompletePurchase charges the truck price and hires the driver
 * into the garage given to SetGarage.
 */
using UnityEngine;
using System.Collections.Generic;


public class TruckSelectMenu : MenuBase
{
	public GUIButton	buyButton;
	public Transform	previewPosition;
	public tk2dButton	upgradeButton;
	public tk2dButton   leaseUnleaseButton;

	public float previewRotationSpeed = 5f;


	private class TruckInfo
	{
		public TruckData truckData;
		public GameObject gameObject;
		
	}

	/// <summary>
	/// One entry per DataManager truck, in the same order. gameObject stays null until ShowTruck
	/// first loads that truck's preview.
	/// </summary>
	private List<TruckInfo> trucks = new List<TruckInfo>();

	private int currentTruck;
	private GarageData selectedGarage;


	private void Start()
	{
		buyButton.OnClick += ClickedBuy;
		upgradeButton.ButtonDownEvent += ClickedUpgrade;
		leaseUnleaseButton.ButtonDownEvent += ClickedLeaseUnlease;
	}


	protected override void Init()
	{
		base.Init();

		((MenuManagerMain)menuManager).hireDriverMenu.OnDriverHired = CompletePurchase;

		foreach(TruckData truck in DataManager.Instance.trucks)
		{
			TruckInfo from	= new TruckInfo();
			from.truckData = truck;
			trucks.Add(from);
		}
	}

	public void SetGarage(GarageData garage)
	{
		selectedGarage	= garage;
	}

	void ClickedBuy ()
	{
		menuManager.OpenSubMenu(MenuManager.MenuState.MENU_HIRE_DRIVER, MenuManager.MenuState.DEFAULT);
	}

	/// <summary>
	/// Runs as hireDriverMenu.OnDriverHired, wired in Init. The driver is hired and added to the
	/// map only when TakeMoney succeeds for the shown truck's buyPrice.
	/// </summary>
	void CompletePurchase (DriverData driver)
	{
		TruckData currentTruckData = trucks[currentTruck].truckData;
	

		if(PlayerData.TakeMoney(currentTruckData.buyPrice, PlayerData.SPEND_TYPE.TRUCK, PlayerData.WeeklyBillTransaction.UNDEFINED)) {
			driver.HireDriver(selectedGarage);
			DataManager.Instance.SaveCurrentGame();

			mapViewer.createDriver(driver);

			((MenuManagerMain)menuManager).garageMenu.updateElement();
			((MenuManagerMain)menuManager).statusInfo.updateElement();
			UpdateMenus();
			menuManager.CloseMenu(MenuManager.MenuState.MENU_TRUCKSHOP);
		} else {
			Debug.LogError("Cant complete purchase! - there must be a bug!");
		}

	}

	public override void Open()
	{
		base.Open();
		ShowTruck(0);
	}

	public override void Close()
	{
		// Destroying the previews and nulling them makes the next ShowTruck load them again from
		// Resources.
		foreach(TruckInfo truck in this.trucks)
		{

			if(truck.gameObject)
			{
				Destroy(truck.gameObject);
				truck.gameObject = null;
			}
			
		}
		base.Close();
	}

	private GameObject InstantiateTruck(string resourceName)
	{

		GameObject go 			=  Instantiate(Resources.Load(resourceName, typeof(GameObject))) as GameObject;
		go.transform.parent 		=  previewPosition;
		go.transform.localPosition	=  new Vector3(0,0,0);
		return go;
	}

	void ShowTruck(int index)
	{
		// The previous preview is hidden before the index changes, so only one truck stays
		// visible. On the first call currentTruck is 0, and an empty list throws here.
		TruckInfo oldTruck	= trucks[currentTruck];

		if(oldTruck.gameObject)
			oldTruck.gameObject.SetActive(false);

		currentTruck	= index;
		TruckInfo truck	= trucks[currentTruck];
		if(truck.gameObject == null) {
			truck.gameObject = InstantiateTruck(truck.truckData.previewResource);
		} else {
			truck.gameObject.SetActive(true);
		}
	}

	void ClickedUpgrade (tk2dButton source)
	{
	}

	void ClickedLeaseUnlease (tk2dButton source)
	{
	}


	public override void updateElement()
	{
		base.updateElement();

		// The buy button is enabled only while the player can afford the shown truck's buyPrice.
		if (PlayerData.HasMoney(trucks[currentTruck].truckData.buyPrice))
			buyButton.enabled	= true;
		else
			buyButton.enabled	= false;
	}
}
