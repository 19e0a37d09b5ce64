/*
 * Two UI components for a shop of trucks and trailers. The list-item component holds either a
 * TruckData or a TrailerData, picked by itemType. It shows name, price and an owned, driven or
 * locked state, and calls OnSelect when tapped after a drag-scroll position change. The shop menu
 * creates one list item per truck and then per trailer, spaced ITEM_OFFSET apart inside a
 * container it scrolls horizontally by lerping toward a clamped target. Selecting an item scrolls
 * it into view and fills a detail panel for trucks or trailers. The buy, upgrade and drive buttons
 * confirm through a generic popup, then charge money, save the game and refresh the UI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class TruckTrailerShopListItem_wip : MonoBehaviour
{

	/// <summary>
	/// Called by DoSelect with this item. The shop menu subscribes SelectItem here.
	/// </summary>
	public SelectCallback			OnSelect;

	/// <summary>
	/// Picks which data object the properties read. Only the field set by the matching Init
	/// overload is filled, so reading the other one would hit null.
	/// </summary>
	[HideInInspector]
	public ItemType					itemType;

	[HideInInspector]
	public TruckData				truckData;

	[HideInInspector]
	public TrailerData				trailerData;

	/// <summary>
	/// Position in the shop list, set when the item is created. SelectItem multiplies it by the
	/// item spacing to find the scroll offset.
	/// </summary>
	[HideInInspector]
	public int 						index;

	public tk2dUIItem				button;
	public tk2dSprite				spriteLocked;
	public tk2dSprite				spriteOwned;
	public tk2dSprite				previewSprite;
	public tk2dTextMesh				truckBrand;
	public tk2dTextMesh				truckType;
	public tk2dTextMesh				truckPrice;
	public tk2dTextMesh				truckPriceLabel;

	public GameObject				grayLayer;

	public tk2dBaseSprite			background;


	public MeshRenderer				picture;


	private void Start()
	{
		button.OnClick	+= DoSelect;
	}

	/// <summary>
	/// Stores the truck, marks the item as TRUCK, and picks the sprite named "preview_" plus
	/// previewResource. It then refreshes labels and state right away.
	/// </summary>
	public void Init(TruckData truck)
	{
		this.truckData			= truck;
		this.itemType			= ItemType.TRUCK;

		previewSprite.SetSprite ("preview_" + truck.previewResource);

		this.updateElement		();

	}

	public void Init(TrailerData trailer)
	{
		this.trailerData		= trailer;
		this.itemType			= ItemType.TRAILER;

		previewSprite.SetSprite ("preview_" + trailer.previewResource);
		// Trailer previews are shrunk to 0.8 in x and y. Truck previews keep the sprite's scale.
		previewSprite.scale 	= new Vector3 (0.8F, 0.8F, 0F);

		this.updateElement();
	}

	private void UpdateTruckLabels(TruckData truck)
	{
		this.truckBrand.text = truck.vendor;
		this.truckType.text  = truck.name;
		// Shows the localized "bought" text when the truck is the player's selected truck or
		// already bought. Otherwise it shows the formatted buy price.
		this.truckPrice.text = DataManager.Instance.playerData.selectedTruck == truck || truck.bought ? 
				SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.Vehicle.Bought") :
				SettingData.BuildCurrencyString(truck.buyPrice);
	}

	private void UpdateTrailerLabels(TrailerData trailer)
	{
		this.truckBrand.text = trailer.shortName;
		// Trailers have no type line, so it is cleared so no truck text is left over from a reused
		// item.
		this.truckType.text = string.Empty;
		this.truckPrice.text = trailer.bought ? 
				SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.Vehicle.Bought") :
				SettingData.BuildCurrencyString(trailer.buyPrice);
		this.truckPriceLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.PriceLabel");
	}

	public bool AlreadyBought
	{
		get
		{
			return itemType == ItemType.TRUCK ? truckData.bought : trailerData.bought;
		}
	}
	public bool Unlocked
	{
		get
		{
			return itemType == ItemType.TRUCK ? truckData.unlocked : trailerData.unlocked;
		}
	}
	public int RequiredLevel 
	{
		get
		{
			return itemType == ItemType.TRUCK ? truckData.levelRequirement : trailerData.levelRequirement;
		}
	}
	/// <summary>
	/// For trucks, only the player level matters: level 4 against a requirement of 5 gives false.
	/// Trailers also need at least requiredTrucks[0] bought trucks.
	/// </summary>
	public bool RequirementsMatched
	{
		get
		{
			if(itemType == ItemType.TRUCK)
			{
				return DataManager.Instance.playerData.level < RequiredLevel ? false : true;
			}
			else
			{
				// Counts bought trucks. For example, 3 bought with requiredTrucks[0] = 2 passes
				// the truck part of the check.
				int boughtTrucks	= DataManager.Instance.trucks.FindAll(delegate(TruckData x) { return x.bought; }).Count;
				if(boughtTrucks >= trailerData.requiredTrucks[0] && DataManager.Instance.playerData.level >= trailerData.levelRequirement)
					return true;

				return false;
			}
		}
	}


	private void DoSelect()
	{

		// Selection fires only when the parent's tk2dUIDragScrollItem reports posChanged. The
		// parent must carry that component, or GetComponent returns null and this line throws.
		if(transform.parent.GetComponent<tk2dUIDragScrollItem>().posChanged)
		{
			Debug.Log("Es klickt");
			if(OnSelect != null)
			{
				OnSelect(this);
			}
		}
	}

	/// <summary>
	/// Resets the three indicators first so a previous state never lingers. Bought or unlocked
	/// items show the owned icon. Items whose requirements are not met show the lock and gray
	/// overlay. Items the player can buy show neither.
	/// </summary>
	public void updateElement()
	{
		// reset flags
		spriteLocked.gameObject.SetActive(false);
		this.grayLayer.SetActive(false);
		spriteOwned.gameObject.SetActive(false);

		// fill fields
		if(this.itemType == ItemType.TRUCK) 
			UpdateTruckLabels(this.truckData);
		else
			UpdateTrailerLabels(this.trailerData);

		// switch states
		if(AlreadyBought || Unlocked)
		{
			spriteOwned.gameObject.SetActive(true);
			// The truck the player currently drives gets a separate icon from the other owned
			// vehicles.
			if(this.itemType == ItemType.TRUCK && truckData.Equals(DataManager.Instance.playerData.selectedTruck))
				spriteOwned.SetSprite("driven_truck_icon");
			else
				spriteOwned.SetSprite("check_owned_icon");
		}
		else if(!RequirementsMatched)
		{
			spriteLocked.gameObject.SetActive(true);

			this.grayLayer.SetActive(true);
		}
	}

	/// <summary>
	/// Needs a ButtonPulsar on the same GameObject. StopBlinking has the same need.
	/// </summary>
	public void Blink()
	{
		GetComponent<ButtonPulsar>().StartPulse();
	}

	public void StopBlinking()
	{
		GetComponent<ButtonPulsar>().StopPulse();
	}

	public enum ItemType
	{
		TRAILER,
		TRUCK
	}

	public delegate void SelectCallback (TruckTrailerShopListItem_wip item);

}


public class TruckTrailerShopMenu : MenuBase
{

	/// <summary>
	/// Horizontal spacing between items in local units. It is also the scroll distance per item
	/// index.
	/// </summary>
	private const float ITEM_OFFSET	= 1F;
	/// <summary>
	/// Multiplies deltaTime to form the lerp factor in Update.
	/// </summary>
	private const float scrollSpeed	= 3f;

	public tk2dSprite 					itemStatus;
	public GameObject 					itemPrefab;
	public Transform 					itemContainer;
	public Transform 					listEndMarker;

	public MeshRenderer 				previewImage;
	public tk2dTextMesh 				truckName;
	/// <summary>
	/// Expects at least 11 entries: 0 model, 1 power, 2 force, 3 weight, 4 consumption, 5 level
	/// requirement, 6 price, 7 upgrade value, 8 upgraded consumption, 9 upgrade cost, 10 upgrade
	/// title.
	/// </summary>
	public tk2dTextMesh[]				truckTexts;
	/// <summary>
	/// Start writes six localized labels, so at least six entries are needed.
	/// </summary>
	public tk2dTextMesh[]               shopTexts;
	public GameObject 					truckRequirements;
	public GameObject 					truckUpgrades;
	public tk2dUIItem 					truckDriveButton;
	public GUIButton					truckBuyButton;
	public GUIButton					truckUpgradeButton;

	public GameObject					truckContainer;

	public tk2dTextMesh 				trailerName;
	/// <summary>
	/// Expects four entries: description, level requirement, required trucks, price.
	/// </summary>
	public tk2dTextMesh[]				trailerTexts;
	public GameObject 					trailerRequirements;
	public GUIButton					trailerBuyButton;

	public GameObject					trailerContainer;
	public tk2dUIItem 					closeButton;


	/// <summary>
	/// Filled once by CreateList in creation order, so each item's index equals its list position.
	/// </summary>
	private List<TruckTrailerShopListItem> listItems;

	private TruckTrailerShopListItem 	selectedItem;

	//scrolling vars
	private float 						targetScroll;
	/// <summary>
	/// currentScroll is the container's world x. targetScroll is kept between minScroll and
	/// maxScroll, and Update moves toward it only while isScrolling is set.
	/// </summary>
	private float 						currentScroll;
	private float						minScroll;
	private float						maxScroll;
	private bool 						isScrolling;
	/// <summary>
	/// World-space width between the container and listEndMarker. It acts as the visible span of
	/// the list.
	/// </summary>
	private float 						listLen;



	private void Start()
	{
		shopTexts[0].text = SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.PowerLabel");
		shopTexts[1].text = SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.ForceLabel");
		shopTexts[2].text = SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.WeightLabel");
		shopTexts[3].text = SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.ConsumptionLabel");
		shopTexts[4].text = SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.EngineUpgradeLabel");
		shopTexts[5].text = SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.ConsumptionLabel");
	}

	/// <summary>
	/// listLen has to be measured before CreateList, because the scroll bounds and the first
	/// selection use it.
	/// </summary>
	protected override void Init()
	{
		base.Init();

		menuState = MenuManager.MenuState.MENU_TRUCKSHOP;

		truckDriveButton.OnClick	+= ClickedDriveTruck;
		truckBuyButton.OnClick		+= ClickedBuyTruck;
		truckUpgradeButton.OnClick	+= ClickedUpgradeTruck;

		trailerBuyButton.OnClick	+= ClickedBuyTrailer;

		closeButton.OnClick			+= ClickedClose;
		
		listLen						= Mathf.Abs(listEndMarker.position.x - itemContainer.position.x);

		CreateList();
	}


	void Update ()
	{

		if(isScrolling)
		{
			// Lerp gives an easing move. With deltaTime 0.02 the factor is 0.06, so each frame
			// covers 6% of the remaining gap. Within 0.01 it snaps to the target and stops.
			currentScroll			= Mathf.Lerp(currentScroll, targetScroll, CustomTime.Instance.deltaTime * scrollSpeed);
			if(Mathf.Abs(targetScroll - currentScroll) < 0.01)
			{
				currentScroll		= targetScroll;
				isScrolling			= false;
			}
				
			itemContainer.position	= new Vector3(currentScroll, itemContainer.position.y, itemContainer.position.z);
		}

		base.Update();
	}


	/// <summary>
	/// Drag events are handled only while the menu is enabled. OnDisable removes the handler again
	/// so no stale subscription remains.
	/// </summary>
	private void OnEnable()
	{
		Gesture.onDraggingE 	+= OnDrag;
	}
	
	private void OnDisable()
	{
		Gesture.onDraggingE 	-= OnDrag;
	}

	/// <summary>
	/// Trucks take indexes first and trailers follow. Example: 10 items, container x 0 and listLen
	/// 4 give minScroll 0 - 9 + 4 = -5 and maxScroll 0. Both lists empty would make listItems[0]
	/// throw.
	/// </summary>
	private void CreateList()
	{

		listItems				= new List<TruckTrailerShopListItem>();
		int index				= 0;

		foreach(TruckData truck in DataManager.Instance.trucks)
		{
			TruckTrailerShopListItem item	= CreateItem(index);
			item.Init(truck);
			index++;
		}


		foreach(TrailerData trailer in DataManager.Instance.trailers)
		{
			TruckTrailerShopListItem item	= CreateItem(index);
			item.Init(trailer);
			index++;
		}

		minScroll				= itemContainer.transform.position.x - (index -1) * ITEM_OFFSET + listLen;
		maxScroll				= itemContainer.transform.position.x;
		targetScroll			= maxScroll;
		currentScroll			= maxScroll;

		SelectItem(listItems[0]);
	}

	private TruckTrailerShopListItem CreateItem(int index)
	{
		// The item is created at the container's position, then parented and shifted along local x
		// by index times ITEM_OFFSET.
		TruckTrailerShopListItem item	= ((GameObject)Instantiate(itemPrefab, itemContainer.position, itemContainer.rotation)).GetComponent<TruckTrailerShopListItem>();
		item.transform.parent			= itemContainer;
		item.transform.localPosition	+= new Vector3(index * ITEM_OFFSET, 0, 0);
		item.OnSelect					+= SelectItem;
		item.index						= index;
		listItems.Add(item);

		return item;
	}

	private void OnDrag(DragInfo info)
	{
		// Divides the drag delta by 100 before adding it, so a 50-unit drag moves the target by
		// 0.5. The result is clamped so the list cannot scroll past either end.
		targetScroll	= Mathf.Clamp(targetScroll + info.delta.x/100.0f, minScroll, maxScroll);
		isScrolling		= true;
	
		DisableAll();
	}

	private void DisableAll()
	{
	}

	/// <summary>
	/// Only builds and opens the confirmation popup. Money is taken only when the player picks the
	/// left (Yes) button, which runs BuyTruck.
	/// </summary>
	private void ClickedBuyTruck()
	{
		string caption		= SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.BuyPopup.Text");
		caption				= caption.Replace("{0}", selectedItem.truckData.name);
		caption				= caption.Replace("{1}", SettingData.BuildCurrencyString(selectedItem.truckData.buyPrice));
		((MenuManagerMain)menuManager).genericPopup.InitWithLeftRightButtons			(
						SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.BuyPopup.Title"), 
						caption, 
						SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Yes"), 
						SmartLocalization.LanguageManager.Instance.GetTextValue("Button.No")
			);
		((MenuManagerMain)menuManager).genericPopup.OnLeft = BuyTruck;
		menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
	}

	private void BuyTruck()
	{
		Debug.Log("Buy Truck");
		// If TakeMoney fails, the bought flag stays unchanged. The status and list refresh either
		// way.
		if(PlayerData.TakeMoney(selectedItem.truckData.buyPrice, PlayerData.SPEND_TYPE.TRUCK, PlayerData.WeeklyBillTransaction.UNDEFINED))
		{
			 selectedItem.truckData.bought = true;
			 DataManager.Instance.SaveCurrentGame();
		}
		else
		{
			Debug.LogError("Can't buy truck - Buy button should be disabled! Bugalarm!");
		}

		UpdateStatus();
		updateElement();
	}

	private void ClickedUpgradeTruck()
	{
		string caption		= SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.UpgradePopup.Text");
		caption				= caption.Replace("{0}", selectedItem.truckData.name);
		// The price shown is the cost of the next upgrade, indexed by the current upgradedLevel.
		caption				= caption.Replace("{1}", SettingData.BuildCurrencyString(selectedItem.truckData.upgradeCosts[selectedItem.truckData.upgradedLevel]));
		((MenuManagerMain)menuManager).genericPopup.InitWithLeftRightButtons			(
						SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.UpgradePopup.Title"), 
						caption, 
						SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Yes"), 
						SmartLocalization.LanguageManager.Instance.GetTextValue("Button.No")
			);
		((MenuManagerMain)menuManager).genericPopup.OnLeft = UpgradeTruck;
		menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
	}

	private void UpgradeTruck()
	{
		Debug.Log("Upgrade Truck");
		if(PlayerData.TakeMoney(selectedItem.truckData.upgradeCosts[selectedItem.truckData.upgradedLevel], PlayerData.SPEND_TYPE.TRUCK, PlayerData.WeeklyBillTransaction.UNDEFINED))
		{
			// Raising the level moves to the next cost. Once it equals upgradeCosts.Length,
			// updateElement hides the upgrade panel.
			selectedItem.truckData.upgradedLevel++;
			DataManager.Instance.SaveCurrentGame();
		}
		else
		{
			Debug.LogError("Can't upgrade truck - Buy button should be disabled! Bugalarm!");
		}

		UpdateStatus();
		updateElement();
	}
	
	private void ClickedDriveTruck ()
	{
		// Setting reloadDrivingMode flags the LoadingManager to reload driving mode after the new
		// truck is saved as the player's choice.
		DataManager.Instance.playerData.selectedTruck	= selectedItem.truckData;
		DataManager.Instance.SaveCurrentGame();
		LoadingManager.Instance.reloadDrivingMode		= true;

		updateElement();
	}

	private void ClickedBuyTrailer()
	{
		string caption		= SmartLocalization.LanguageManager.Instance.GetTextValue("TrailerShop.BuyPopup.Text");
		caption				= caption.Replace("{0}", selectedItem.trailerData.shortName);
		caption				= caption.Replace("{1}", SettingData.BuildCurrencyString(selectedItem.trailerData.buyPrice));
		((MenuManagerMain)menuManager).genericPopup.InitWithLeftRightButtons			(
						SmartLocalization.LanguageManager.Instance.GetTextValue("TrailerShop.BuyPopup.Title"), 
						caption, 
						SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Yes"), 
						SmartLocalization.LanguageManager.Instance.GetTextValue("Button.No")
			);
		((MenuManagerMain)menuManager).genericPopup.OnLeft = BuyTrailer;
		menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
	}
	
	private void BuyTrailer()
	{
		if(PlayerData.TakeMoney(selectedItem.trailerData.buyPrice, PlayerData.SPEND_TYPE.TRAILER, PlayerData.WeeklyBillTransaction.UNDEFINED))
		{
			selectedItem.trailerData.bought = true;
			DataManager.Instance.SaveCurrentGame();
		}
		else
		{
			Debug.LogError("Can't buy trailer - Buy button should be disabled! Bugalarm!");
		}
		
		UpdateStatus();
		updateElement();
	}

	private void ClickedClose()
	{
		menuManager.CloseMenu(menuState);
	}

	private void UpdateStatus()
	{
		UpdateMenus();
	}

	/// <summary>
	/// Scrolls only when the item lies outside the window. An item sits at currentScroll + index.
	/// Example: maxScroll 0, listLen 4, index 6, currentScroll 0. The first test 0 &lt; -6 fails,
	/// and -2 &lt; 0 holds, so the target becomes -2 and the item lands at the far edge.
	/// </summary>
	private void SelectItem(TruckTrailerShopListItem item)
	{
		DisableAll();
		
		item.background.gameObject.SetActive(true);

		int itemIndex	= item.index;
		if(currentScroll < maxScroll - itemIndex * ITEM_OFFSET)
		{
			targetScroll	= maxScroll - itemIndex * ITEM_OFFSET;
			isScrolling		= true;
		}
		else if(maxScroll - itemIndex * ITEM_OFFSET + listLen < currentScroll)
		{
			targetScroll	= maxScroll - itemIndex * ITEM_OFFSET + listLen;
			isScrolling		= true;
		}
		
		selectedItem		= item;
		
		updateElement();
	}

	public override void Open()
	{
		base.Open();
		// Map touch control is turned off while the shop is open, and Close turns it back on.
		mapViewer.GetComponent<MapControllerTouch>().enabled	= false;
		updateElement();
	}

	public override void Close()
	{
		base.Close();
		mapViewer.GetComponent<MapControllerTouch>().enabled	= true;
	}

	/// <summary>
	/// Refreshes every list item first, then the detail panel for the selected item. Nothing beyond
	/// the list refresh happens before any item is selected.
	/// </summary>
	public override void updateElement()
	{
		base.updateElement();

		foreach(TruckTrailerShopListItem item in listItems)
		{
			item.updateElement();
		}

		if(selectedItem == null)
			return;


		if(selectedItem.itemType == TruckTrailerShopListItem.ItemType.TRUCK)
		{

			trailerContainer.SetActive(false);
			truckContainer.SetActive(true);

			previewImage.sharedMaterial.SetTexture(0, Resources.Load<Texture>("Trucks/pictures/" + selectedItem.truckData.previewResource));
			truckName.text		= selectedItem.truckData.name;
			
			truckTexts[0].text	= selectedItem.truckData.Model;
			
			truckTexts[1].text	= selectedItem.truckData.Power + " PS";
			truckTexts[2].text	= selectedItem.truckData.Force + " nm";
			truckTexts[3].text	= selectedItem.truckData.Weight + " t";
			// Picks the per-km or per-mile consumption figure to match the distance unit shown.
			int consumption		= SettingData.UseKm ? selectedItem.truckData.Consumption : selectedItem.truckData.ConsumptionPerMiles;
			truckTexts[4].text	= consumption + " l/100 " + SettingData.DistanceStr;
	
			// set infos correctly
			int upgradedLevel = selectedItem.truckData.upgradedLevel;

			bool alreadyBought = (selectedItem.truckData.bought || selectedItem.truckData.unlocked) ? true : false; 

			// check if level and money requirement is fullfilled
			if(alreadyBought)
			{
				// The upgrade details are filled only while upgrades remain. With 3 costs and
				// upgradedLevel 2, the title reads level 3 of 3.
				if(upgradedLevel < selectedItem.truckData.upgradeCosts.Length)
				{
					truckTexts[7].text	= "+" + selectedItem.truckData.upgradeValues[upgradedLevel] + "%";
					// In miles mode the value for the next level is divided by MILES_PER_KM and
					// rounded.
					int localizedConsumption	= SettingData.UseKm ? selectedItem.truckData.consumption[upgradedLevel] : Mathf.RoundToInt(selectedItem.truckData.consumption[upgradedLevel] / Props.MILES_PER_KM);
					truckTexts[8].text			= localizedConsumption + " l/100 " + SettingData.DistanceStr;
					truckTexts[9].text	= SettingData.BuildCurrencyString(selectedItem.truckData.upgradeCosts[upgradedLevel]);

					string newText				= SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.UpgradeTitle").Replace("{0}", (upgradedLevel + 1).ToString());
					truckTexts[10].text			= newText.Replace("{1}", selectedItem.truckData.upgradeCosts.Length.ToString());
					truckUpgradeButton.enabled	= PlayerData.HasMoney(selectedItem.truckData.upgradeCosts[upgradedLevel]);
					truckUpgrades.SetActive(true);
				}

				// Sets the panel's final visibility after the branch above, and hides it once all
				// upgrades are bought.
				truckUpgrades.SetActive(upgradedLevel < selectedItem.truckData.upgradeCosts.Length);

				// activate driving mode
				bool isDriving			= DataManager.Instance.playerData.selectedTruck.Equals(selectedItem.truckData);
				if(isDriving)
					itemStatus.SetSprite("driven_truck_icon");
				else
					itemStatus.SetSprite("check_owned_icon");
				itemStatus.gameObject.SetActive(true);

				truckRequirements.SetActive(false);
				truckDriveButton.gameObject.SetActive(true);
				
			}
			else
			{
				
				truckTexts[5].text	= selectedItem.truckData.levelRequirement.ToString();
				truckTexts[6].text	= SettingData.BuildCurrencyString(selectedItem.truckData.buyPrice);
				
				// Buying a truck needs both enough money and the required player level.
				truckBuyButton.enabled	=   PlayerData.HasMoney(selectedItem.truckData.buyPrice) &&
											DataManager.Instance.playerData.level >= selectedItem.truckData.levelRequirement
											? true : false;
				truckRequirements.SetActive(true);
				truckUpgrades.SetActive(false);
				
				truckDriveButton.gameObject.SetActive(false);
				itemStatus.gameObject.SetActive(false);
			}

		}
		else if(selectedItem.itemType == TruckTrailerShopListItem.ItemType.TRAILER)
		{

			trailerContainer.SetActive(true);
			truckContainer.SetActive(false);

			previewImage.sharedMaterial.SetTexture(0, Resources.Load<Texture>("Trailers/pictures/" + selectedItem.trailerData.previewResource));
			trailerName.text		= selectedItem.trailerData.Name;
			
			trailerTexts[0].text	= selectedItem.trailerData.Description;
			
			
			// set infos correctly

			bool alreadyBought = (selectedItem.trailerData.bought || selectedItem.trailerData.unlocked) ? true : false; 
			
			// check if level and money requirement is fullfilled
			if(alreadyBought)
			{
				itemStatus.SetSprite("check_owned_icon");
				itemStatus.gameObject.SetActive(true);
				
				trailerRequirements.SetActive(false);
			}
			else
			{
				trailerTexts[1].text	= selectedItem.trailerData.levelRequirement.ToString();
				// Lists the required truck names, separated by commas, inside the localized
				// requirement text.
				string requiredTrucks	= string.Join(", ", selectedItem.trailerData.RequiredTrucks);
				trailerTexts[2].text	= SmartLocalization.LanguageManager.Instance.GetTextValue("TrailerShop.RequiredTrucks").Replace("{0}", requiredTrucks);
				trailerTexts[3].text	= SettingData.BuildCurrencyString(selectedItem.trailerData.buyPrice);
				
				// Unlike trucks, trailers also check the selected item's RequirementsMatched,
				// which counts bought trucks.
				trailerBuyButton.enabled	=   PlayerData.HasMoney(selectedItem.trailerData.buyPrice) &&
										   selectedItem.RequirementsMatched
											? true : false;
				trailerRequirements.SetActive(true);
				itemStatus.gameObject.SetActive(false);
			}
		} 
	}
}
