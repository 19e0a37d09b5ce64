/*
 * Builds the shop list once, on Init, by creating one item per truck and then per trailer,
 * alternating between a left and a right column. Update springs the scrolled container back toward
 * the top or bottom limit whenever it is dragged past one. Open refreshes the money label, and
 * OnEnable refreshes every item once the list exists. Choosing an item opens the detail submenu
 * with that item and the whole list. A tutorial notification can make one entry blink until the
 * menu is closed or backed out of.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TruckTrailerShopMenu_wip : MenuBase {
	private const float ITEM_OFFSET = 1.0f;
	private const float SCROLL_RESET_SPEED = 15.0f;

	public GameObject itemPrefab;
	public Transform itemContainer;
	public Transform topLimit;
	public Transform bottomLimit;
	public tk2dTextMesh labelMoney;

	/// <summary>
	/// Scratch value reused by ResetItemContainer; only its y differs from the container's current
	/// position.
	/// </summary>
	private Vector3 targetPosition;
	private List<TruckTrailerShopListItem_wip> listItems;
	private TruckTrailerShopListItem_wip selectedItem;

	/// <summary>
	/// Column for the next item to be created; CreateList flips it after each item.
	/// </summary>
	private bool rightSide;
	/// <summary>
	/// Set at the end of CreateList, so OnEnable never walks listItems before the list has been
	/// filled.
	/// </summary>
	private bool allItemsCreated;

	
	public List<TruckTrailerShopListItem_wip> getItemList {
		get { return listItems; }
	}

	
	private void Start () {
	}

	
	protected override void Init () {
		base.Init ();
		menuState = MenuManager.MenuState.MENU_TRUCKSHOP;

		CreateList ();

		// The notification callback is attached only while that tutorial step has not been done.
		if(!Notifications.alreadyDoneTruckTrailerShopNotification) {
			OnOpen = new MenuCallback(Notifications.TruckTrailerShopSMVNotification);
		}
	}

	
	public override void Open() {
		base.Open ();
		labelMoney.text = SettingData.BuildCurrencyString (DataManager.Instance.playerData.money);
	}

	
	private void OnEnable () {
		if (allItemsCreated) {
			foreach (TruckTrailerShopListItem_wip item in listItems) {
				item.updateElement ();
			}
		}
	}

	
	private void Update () {
		base.Update ();
		if (itemContainer.transform.position.y > topLimit.position.y) {
			ResetItemContainer(true);
		}
		else if (itemContainer.transform.position.y < bottomLimit.position.y) {
			ResetItemContainer(false);
		}
	}

	
	private void ResetItemContainer(bool top) {
		if (top) {
			targetPosition = itemContainer.transform.position;
			targetPosition.y = topLimit.position.y;
			// Vector3.Lerp clamps t to 0..1, so at a deltaTime of 1/60 the container covers a
			// quarter of the remaining distance each frame, and any deltaTime over 1/15 snaps it
			// straight to the limit.
			itemContainer.transform.position = Vector3.Lerp (itemContainer.transform.position, targetPosition, SCROLL_RESET_SPEED * CustomTime.Instance.deltaTime);
		}
		else {
			targetPosition = itemContainer.transform.position;
			targetPosition.y = bottomLimit.position.y;
			itemContainer.transform.position = Vector3.Lerp (itemContainer.transform.position, targetPosition, SCROLL_RESET_SPEED * CustomTime.Instance.deltaTime);
		}
	}

	
	public void SetMapGestures(bool value) {
		if(mapViewer != null) {
			MapControllerTouch mapController = mapViewer.GetComponent<MapControllerTouch> ();
			mapController.enabled = value;
		}
	}

	
	private void CreateList () {
		listItems = new List<TruckTrailerShopListItem_wip> ();

		int index = 0;
		foreach (TruckData truck in DataManager.Instance.trucks) {
			TruckTrailerShopListItem_wip item = CreateItem (index);
			// Flipped after CreateItem, so each item is placed using the previous value, starting
			// from the left column.
			rightSide = !rightSide;
			item.Init (truck);
			index++;
		}
		
		foreach (TrailerData trailer in DataManager.Instance.trailers) {
			TruckTrailerShopListItem_wip item = CreateItem (index);
			rightSide = !rightSide;
			item.Init (trailer);
			index++;
		}
		
		foreach (TruckTrailerShopListItem_wip item in listItems) {
			if (item.itemType == TruckTrailerShopListItem_wip.ItemType.TRAILER && item.trailerData.name == "ContainerTrailer") {
				item.trailerData.bought = true;
			}
		}

		allItemsCreated = true;
	}

	
	private TruckTrailerShopListItem_wip CreateItem(int index) {
		TruckTrailerShopListItem_wip item = ((GameObject)Instantiate (itemPrefab, itemContainer.position, itemContainer.rotation)).GetComponent<TruckTrailerShopListItem_wip>();
		item.transform.parent = itemContainer;

		if (!rightSide) {
			// The left column takes even indices, with index 2 at y -1.333, so each row is two
			// slots tall.
			item.transform.localPosition += new Vector3 (0, index * -0.6666667f, 0);
		}
		else {
			// Using index - 1 puts an odd index on the same row as its left neighbour, so index 3
			// shares y -1.333 with index 2.
			item.transform.localPosition += new Vector3 (2.5f, (index - 1) * -0.6666667f, 0);
		}
		
		item.OnSelect += SelectItem;
		item.index = index;
		listItems.Add (item);

		return item;
	}

	
	private void SelectItem(TruckTrailerShopListItem_wip item) {
		string name = item.itemType == TruckTrailerShopListItem_wip.ItemType.TRUCK ? item.truckData.name : item.trailerData.name;
		menuManager.OpenSubMenu(MenuManager.MenuState.MENU_TRUCKSHOP_DETAIL, MenuManager.MenuState.DEFAULT);
		((MenuManagerMain)menuManager).truckTrailerDetailMenu.InitShop (item, listItems);
	}
	
	public void EnterModeTruckTrailerShopSMVNotification() {
		// Index 1 is the second item created, the top entry of the right column.
		listItems [1].Blink ();
		// Closing and going back both stop the blinking, and each call to this method adds another
		// handler.
		OnClose += new MenuCallback(ExitModeTruckTrailerShopSMVNotification);
		OnBack += new MenuCallback(ExitModeTruckTrailerShopSMVNotification);
	}
	
	public void ExitModeTruckTrailerShopSMVNotification() {
		listItems [1].StopBlinking ();
	}
}
