/*
 * Runs the hire-driver list. Each time the menu is enabled it destroys the old rows and spawns one
 * DriverSelectItem per unhired driver from DataManager. It also takes drag gestures away from the
 * map controller until the menu is disabled. Choosing a row highlights it, scrolls it into view
 * and enables confirm. Confirming opens a yes/no popup whose yes branch pays, hires the driver
 * into the last selected city's garage, saves and closes. Scrolling eases targetScroll into
 * currentScroll each frame in Update, and that value moves the row container vertically.
 */
using UnityEngine;
using System.Collections.Generic;

public class DriverSelectMenu : RightSidedMenu {
	
	
	public Transform topBound;
	public Transform bottomBound;
	public Transform itemSpawnContainer;
	
	public GUIButton confirm;
	public tk2dUIItem close;
	
	public Camera myOrthoCam;
	
	public GameObject itemPrefab;
	public List<DriverSelectItem> myItems = new List<DriverSelectItem>();
	
	public DriverData selectedDriver;
	
	public const float ITEM_OFFSET = 0.77f;
	public const float ITEM_HEIGHT = 1.1f;
	
	public const float ITEMLIST_DRAG_SENSITIVITY_FACTOR = 0.01f;
	
	private float targetScroll;
	private float currentScroll;
	
	private float minScroll;
	private float maxScroll;
	
	private bool isScrolling;
	private const float scrollSpeed = 3;
	
	private Vector3 initialPosition = Vector3.zero;
	
	void Start () {
		close.OnClick += ClickedClose;
		confirm.OnClick += OnConfirm;
	}
	
	protected override void Init () {
		base.Init();
		menuState = MenuManager.MenuState.MENU_HIRE_DRIVER;
		menuType = MenuType.RIGHTSIDE;
	}
	
	// Update is called once per frame
	void Update () {
		
		base.Update();
		
		if(isScrolling){
			// The lerp closes a fraction deltaTime*3 of the gap each frame. With a gap of 1.0 and
			// deltaTime 0.02, it moves 0.06. It snaps once the gap is under 0.01, so isScrolling
			// ends instead of creeping forever.
			currentScroll = Mathf.Lerp(currentScroll, targetScroll, CustomTime.Instance.deltaTime * scrollSpeed);
			
			if(Mathf.Abs(targetScroll - currentScroll) < 0.01){
				currentScroll = targetScroll;
				isScrolling = false;
			}
			
			itemSpawnContainer.position = new Vector3(itemSpawnContainer.position.x, currentScroll, itemSpawnContainer.position.z);
		}
	}
	
	void OnEnable(){
		// The container's first position is captured only once, so that CreateList can put the
		// container back there after any earlier scrolling.
		if(initialPosition == Vector3.zero){
			initialPosition = itemSpawnContainer.position;
		}
				
		SetMapGestures(false);
		// The list is rebuilt on every enable, so drivers hired since the last visit drop out of
		// it.
		foreach(DriverSelectItem d in myItems){
			Destroy(d.gameObject);
		}
		
		myItems.Clear();
		CreateList();
		SetConfirmButton(false, null);
		
		// This subscription is paired with the removal in OnDisable. Without that removal, drags
		// would keep scrolling a hidden list.
		Gesture.onDraggingE += OnDrag;
		
		
	}
	
	void OnDisable(){
		SetMapGestures(true);
		Gesture.onDraggingE -= OnDrag;
		
	}
	
	public void SetMapGestures(bool value)
	{
		//If mapViewer is not set, this Menu was instantiated during debugging
		//Otherwise this line will create massive memory leak due to recursive
		//setting of baseController during runtime
		if(mapViewer != null)
			((MapControllerTouch)mapViewer.GetComponent<MapControllerTouch>()).enabled = value;
		
	}
	
	private void CreateList(){
		// The container is reset before spawning, because minScroll is read from its position
		// afterwards.
		itemSpawnContainer.transform.position = initialPosition;
		
		int index = 0;
		for (int i = 0; i < DataManager.Instance.drivers.Count; i++) {
			DriverData d = DataManager.Instance.drivers[i];
			if(d.hired == false){
				
				GameObject newItem = (GameObject)Instantiate(itemPrefab, itemSpawnContainer.position, itemSpawnContainer.rotation);
				newItem.transform.parent = itemSpawnContainer;
				// Rows step by ITEM_OFFSET in local y. Hired drivers are skipped without using up
				// an index, so the indices stay contiguous.
				newItem.transform.localPosition += new Vector3(0, index * ITEM_OFFSET, 0);
				
				DriverSelectItem script = newItem.GetComponent<DriverSelectItem>();
				script.Init(d, index);
				script.OnSelect = OnSelectItemClick;
				
				myItems.Add(script);
				index++;
			}
		}
		DisableAll();
		
		minScroll = itemSpawnContainer.transform.position.y;
		// Three rows fit without scrolling. With 5 unhired drivers, maxScroll is minScroll + 2 *
		// 0.77 = minScroll + 1.54. With 3 or fewer, maxScroll equals minScroll, and dragging
		// cannot move the list.
		maxScroll = minScroll + Mathf.Max(index-3, 0) * ITEM_OFFSET;
		
		targetScroll = minScroll;
		currentScroll = minScroll;
	}

	private void DisableAll(){
		foreach(DriverSelectItem d in myItems){
			d.background.gameObject.SetActive(false);
		}
		SetConfirmButton(false, null);
	}
	
	private void OnSelectItemClick(DriverSelectItem item){
		DisableAll();
		
		item.background.gameObject.SetActive(true);
		
		int i = item.index;
		
		// This keeps currentScroll within minScroll + (i-2)*0.77 to minScroll + i*0.77. For i = 4
		// the window is +1.54 to +3.08. A value below the window scrolls up to its lower end, and
		// a value above it scrolls to its upper end. These targets are not clamped to maxScroll.
		if(currentScroll < minScroll + (i - 2) * ITEM_OFFSET){
			targetScroll = minScroll + (i - 2) * ITEM_OFFSET;
			isScrolling = true;
		}else if(minScroll + i * ITEM_OFFSET < currentScroll){
			targetScroll = minScroll + i * ITEM_OFFSET;
			isScrolling = true;
		}
		
		SetConfirmButton(true, item.myInfo);
	}
	
	private void OnDrag(DragInfo info){
		// The drag's y delta is divided by 100 to get world units. Any drag also clears the
		// selection and disables confirm.
		targetScroll = Mathf.Clamp(targetScroll + info.delta.y / 100, minScroll, maxScroll);
		isScrolling = true;
		DisableAll();
	}
	
	private void OnConfirm(){
		// Confirm is only enabled after a row is selected, and selecting a row sets
		// selectedDriver.
		var price = selectedDriver.HireCost;
		if(PlayerData.HasMoney(price)){
			((MenuManagerMain)menuManager).genericPopup.InitWithLeftRightButtons
			(SmartLocalization.LanguageManager.Instance.GetTextValue("Driver.ConfirmHireTitle"),
					SmartLocalization.LanguageManager.Instance.GetTextValue("Driver.ConfirmHire").Replace("{0}", selectedDriver.Name),
				 		SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Yes"),
				 			SmartLocalization.LanguageManager.Instance.GetTextValue("Button.No"), false);
			
			((MenuManagerMain)menuManager).genericPopup.OnLeft = OnConfirmPurchase;
		
			// The left popup button (Yes) was bound to OnConfirmPurchase just above. Money is
			// checked here first, so the player never sees the popup without funds.
			menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);	
			
		}else{
			Notifications.NotEnoughMoneyNotification();
		}		
	}
	
	private void OnConfirmPurchase(){
		// TakeMoney returns false when the charge fails. In that case no hire, save or close
		// happens.
		if(PlayerData.TakeMoney(selectedDriver.HireCost, PlayerData.SPEND_TYPE.HIRE_DRIVER, PlayerData.WeeklyBillTransaction.OTHER_EXPENCES)){
			
			selectedDriver.HireDriver(mapViewer.lastCitySelected.cityData.garage);
			DataManager.Instance.SaveCurrentGame(false);
			
			mapViewer.createDriver(selectedDriver);
			ClickedClose();
			
			// The first hire also starts the garage tutorial, once only, by setting the flag
			// before entering it.
			if(!Notifications.AlreadyDoneSelectDriverInGarageTutorial){
				Notifications.AlreadyDoneSelectDriverInGarageTutorial = true;
				((MenuManagerMain)menuManager).garageMenu.EnterModeGarageTutorial();	
			}
		}else{
			Debug.LogError("Transaction could not be completed, this shouldnt happen! Bugalarm!");
		}
	}
	
	

	private void ClickedClose(){
		
		// The menu closes only while it is the active state. The status display and the other
		// menus are then refreshed to show the new balance.
		if(menuManager.state == menuState){
			menuManager.CloseMenu(menuState, false);
			((MenuManagerMain)menuManager).statusInfo.updateElement();

			MenuBase.UpdateMenus();
		}
			
		
	}
	
	private void SetConfirmButton(bool value, DriverData driver = null){
		confirm.enabled = value;
		// Passing null leaves the previous selectedDriver in place, so disabling confirm does not
		// forget the last pick.
		if(driver != null){
			selectedDriver = driver;
		}
		
		if(confirm.enabled && !Notifications.AlreadyDoneSelectDriverInGarageTutorial){
			EnterModeConfirmDriverTutorial();
		}
	}
	
	public void EnterModeChooseDriverTutorial(){
		// This needs at least one row in myItems, and a ButtonPulsar on that row.
		myItems[0].GetComponent<ButtonPulsar>().StartPulse();
	}
	
	public void ExitModeChooseDriverTutorial() {
	
	}
	
	public void EnterModeConfirmDriverTutorial(){
		confirm.GetComponent<ButtonPulsar>().StartPulse();
	}
	
	public void ExitModeConfirmDriverTutorial() {
		confirm.GetComponent<ButtonPulsar>().StopPulse(false);
	}
	
	

}
