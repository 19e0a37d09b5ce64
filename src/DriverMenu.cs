/*
 * Drives the side panel that shows one hired driver and the actions open to them. SetDriver binds
 * a DriverData, hooks its OnDriverEvent and OnUpdatePosition events, and calls updateElement.
 * updateElement rebuilds labels, status sprites and action buttons from the driver's currentStatus
 * and centres the map on the driver's marker. The action buttons dispatch on that same status, so
 * a click reaches the handler that matches the buttons updateElement showed. Handlers that change
 * money or driver state refresh the panel and then save the game, and the left and right arrows
 * step through the hired drivers via CycleDrivers.
 */
using UnityEngine;
using SmartLocalization;
using System.Collections.Generic;

/// <summary>
/// This class handles all operations on drivers ( on the current driver ) this.driverData.
/// </summary>
public class DriverMenu : RightSidedMenu {

	/// <summary>
	/// Signature of the callback raised when the shown driver is given a job; it receives the
	/// driver being assigned.
	/// </summary>
	public delegate void DriverMenuCallback (DriverData data);
	
	/// <summary>
	/// Set from outside the panel; ClickedAssignJobButton invokes it and only logs an error when it
	/// is null, so it must be set before the assign button is used while the jobs menu is open.
	/// </summary>
	public DriverMenuCallback OnAssignJob;
	
	public tk2dUIItem closeButton;
	
	/// <summary>
	/// Single centre action whose meaning (cancel, collect or assign) follows the driver's status
	/// as laid out in updateElement.
	/// </summary>
	public GUIButton actionButton;
	public tk2dTextMesh actionLabel;
	public tk2dTextMesh actionPriceLabel;
	
	/// <summary>
	/// Paired actions shown instead of actionButton for an accident (repair or send to garage) and
	/// for an idle driver outside the jobs menu (open jobs or dismiss).
	/// </summary>
	public GUIButton actionLeftButton;
	public tk2dTextMesh actionLeftLabel;
	public tk2dTextMesh actionLeftPriceLabel;
	public GUIButton actionRightButton;
	public tk2dTextMesh actionRightLabel;
	public tk2dTextMesh actionRightPriceLabel;
	
	/// <summary>
	/// statusSprite gets a named sprite for collect cash and is transparent otherwise; the idle and
	/// busy sprites are separate objects toggled on top of it.
	/// </summary>
	public tk2dSprite statusSprite;
	public tk2dSprite statusSpriteIdle;
	public tk2dSprite statusSpriteBusy;
	public tk2dTextMesh statusName;
	public tk2dTextMesh statusDescription;
	
	public tk2dTextMesh currentJobContainer;
	public tk2dTextMesh currentJobTitle;
	public JobListItem currentJobInfo;
	public JobSummaryItem currentJobSummary;
	
	public MeshRenderer profilePic;
	public tk2dTextMesh driverName;
	public tk2dTextMesh homeGarage;
	
	public tk2dTextMesh currentLevel;
	public tk2dTextMesh levelDescr;
	public ProgressBar progressBar;
	public tk2dTextMesh sharePerJob;
	
	/// <summary>
	/// Arrows that cycle through drivers; updateElement hides them while the city garage menu is in
	/// the menu stack.
	/// </summary>
	public tk2dUIItem leftButton;
	public tk2dUIItem rightButton;
	
	/// <summary>
	/// Driver shown in the panel; it is null after a dismissal until SetDriver or Open picks
	/// another.
	/// </summary>
	private DriverData driverData;
	/// <summary>
	/// Reset to false on each SetDriver and when a job completes; HighlightDriverRoute only draws
	/// while it is false.
	/// </summary>
	protected bool toggledRouteHighlight = false;
	
	/// <summary>
	/// Wires the button handlers once; the driver events are attached separately in SetDriver
	/// because they change with the shown driver.
	/// </summary>
	private void Start(){
		
		this.actionButton.OnClick += this.ClickedActionButton;
		this.actionLeftButton.OnClick += this.ClickedActionLeftButton;
		this.actionRightButton.OnClick += this.ClickedActionRightButton;
		
		this.closeButton.OnClick += this.ClickedClose;
		
		this.leftButton.OnClick += this.ClickedLeft;
		this.rightButton.OnClick += this.ClickedRight;

		this.currentJobInfo.button.OnClick += this.ClickedHighlightJobRoute;
	}
	
	protected override void Init () {
		
		base.Init ();
		// Registers this panel under MENU_DRIVER, so state checks such as the one in ClickedClose
		// match it.
		this.menuState = MenuManager.MenuState.MENU_DRIVER;
	}

	
	public DriverData currentDriverData{
		get{ return this.driverData; }
	}
	
	#region Clicked Handler
	
	/// <summary>
	/// Routes the centre button by status: BUSY cancels, COLLECT_CASH collects and IDLE assigns.
	/// Any other status does nothing, matching updateElement, which only shows this button in those
	/// three cases.
	/// </summary>
	private void ClickedActionButton(){
		switch(this.driverData.currentStatus){
		case DriverData.DriverStatus.BUSY:
			this.ClickedCancelJobButton();
			break;
		case DriverData.DriverStatus.COLLECT_CASH:
			this.ClickedCollectMoneyButton();
			break;
			
		case DriverData.DriverStatus.IDLE:
			this.ClickedAssignJobButton();
			break;
		}
	}
	
	/// <summary>
	/// Every left-button press, whatever action it took, stops the tutorial pulse afterwards.
	/// </summary>
	private void ClickedActionLeftButton(){
		switch(this.driverData.currentStatus){
		case DriverData.DriverStatus.IDLE:
			this.ClickedOpenJobMenu();
			break;
		case DriverData.DriverStatus.ACCIDENT:
			this.ClickedRepair();
			break;
		default:
			Debug.LogError("Unassigned Action for LeftAction");
			break;
		}
		
		this.ExitModeAssignJobTutorial();
	}
	
	/// <summary>
	/// IDLE asks for confirmation before dismissing, and ACCIDENT sends the driver to the home
	/// garage; other statuses only log, since updateElement hides this button for them.
	/// </summary>
	private void ClickedActionRightButton(){
		switch(this.driverData.currentStatus){
		case DriverData.DriverStatus.IDLE:
			this.ClickedDismissDriverButton();
			break;
		case DriverData.DriverStatus.ACCIDENT:
			this.ClickedSendToGarage();
			break;
		default:
			Debug.LogError("Unassigned Action for RightAction");
			break;
		}
	}
	
	#region handle Right Bottom Corner Actions
	
	/// <summary>
	/// Goes to the Jobs Menu of the city nearest to the driver.
	/// Starts the assign job tutorial on the jobs menu if it was not done yet.
	/// </summary>
	private void ClickedOpenJobMenu(){
		
		// retrieve nearest Mapcity from driver's positions
		MapDriver driverMap = this.mapViewer.GetMapDriver(this.driverData);
		// The map marker's position is used to find the closest city, whose jobs menu is then
		// opened for this driver.
		MapCity nearestCity = this.mapViewer.GetNearestMapCity(driverMap.position,true);
		
		nearestCity.Select(); // open the jobs menu on the MapCity (nearestCity)
        ((MenuManagerMain)this.menuManager).cityMenu.OpenJobsMenu(this.driverData);

        // The flag is set before the tutorial starts, so the jobs-menu tutorial runs only while
        // the flag is still unset.
        if (!Notifications.AlreadyDoneJobMenuAssignDriverTutorial)
        {
            Notifications.AlreadyDoneJobMenuAssignDriverTutorial = true;
            ((MenuManagerMain)this.menuManager).jobsMenu.EnterModeAssignJobToDriverTutorial();
        }
	}
	
	public void ClickedAssignJobButton(){		
		// Assigning works only while the city jobs menu is in the stack, where the job is picked;
		// otherwise only an error is logged.
		if(this.menuManager.menuStates.Contains(MenuManager.MenuState.MENU_CITY_JOBS)){
						
			if(this.OnAssignJob != null) {

				this.OnAssignJob(this.driverData);
				this.updateElement();

				// Reopens the driver panel above the main menu when that is in the stack.
				// Otherwise it reopens above the game view and restores the drivers menu's action
				// bar listener.
				if(this.menuManager.menuStates.Contains(MenuManager.MenuState.MENU_MAIN_MENU)){
					this.menuManager.OpenSubMenu(MenuManager.MenuState.MENU_DRIVER, MenuManager.MenuState.MENU_MAIN_MENU);
				}else{
					this.menuManager.OpenSubMenu(MenuManager.MenuState.MENU_DRIVER, MenuManager.MenuState.MENU_GAME);
                    ((MenuManagerMain)this.menuManager).driversMenu.AddActionBarListener();
				}

				// Rebinding the same driver unhooks and then rehooks its events, so no handler is
				// added twice, and it rebuilds the panel after the menu change.
				this.SetDriver(this.driverData);
			} else {
				Debug.LogError("Empty OnAssignJob Called!");
			}
			
		}else{
			Debug.LogError("this.menuManager.menuStates.Contains (MenuManager.MenuState.MENU_CITY_JOBS) == false");
		}

	}
	
	/// <summary>
	/// Cancel Button was clicked.
	/// Sends a notice for the user confimation who wants to cancel the job.
	/// </summary>
	private void ClickedCancelJobButton(){
		
		// Without a current job there is nothing to cancel and no popup opens. The message gets
		// the route as {0} and the cancel fee as {1}, and only the popup's left (Yes) button runs
		// CancelJob.
		if(this.driverData.currentJob != null) {
			string cancelMessage = LanguageManager.Instance.GetTextValue("Driver.CancelJobPopUp.Message");
			cancelMessage = cancelMessage.Replace("{0}", this.driverData.currentJob.startCity.Name + " - " + this.driverData.currentJob.destinationCity.Name);
			cancelMessage = cancelMessage.Replace("{1}", SettingData.BuildCurrencyString(this.driverData.currentJob.FiendForCancel));
            Debug.Log(cancelMessage);
            
            this.menuManager.genericPopup.InitWithLeftRightButtons(
                LanguageManager.Instance.GetTextValue("Driver.CancelJobPopUp.Title"), 
                cancelMessage, 
                LanguageManager.Instance.GetTextValue("Button.Yes"), 
                LanguageManager.Instance.GetTextValue("Button.No"),
                false
            );
			this.menuManager.genericPopup.OnLeft = this.CancelJob;
            this.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
		}
	}
	
    /// <summary>
    /// User Confirms cancel job button.
    /// unsets job data for driver, updates the map element for driver,
    /// removes all highlights and saves the game
    /// </summary>
	private void CancelJob(){
		// Driver state changes first so that the marker update and the panel refresh below read
		// the cancelled job.
		this.driverData.CancelJob();
		this.mapViewer.GetMapDriver(this.driverData).updateElement();
		this.mapViewer.ClearHighlights();
		this.updateElement();
        DataManager.Instance.SaveCurrentGame(false);
	}
	
	private void ClickedHighlightJobRoute(){
	}
	
	private void ClickedSendToGarage(){

		// With a job, the player must confirm through a popup naming the driver ({0}) and the home
		// garage city ({1}); without one, the driver is sent at once.
		if(this.driverData.currentJob != null) {
			string cancelMessage = LanguageManager.Instance.GetTextValue("Driver.SendToGarage.Text");
			cancelMessage = cancelMessage.Replace("{0}", this.driverData.Name);
			cancelMessage = cancelMessage.Replace("{1}", this.driverData.Garage.city.Name);
			
			((MenuManagerMain)this.menuManager).genericPopup.InitWithLeftRightButtons(
				LanguageManager.Instance.GetTextValue("Driver.SendToGarage.Title"), 
				cancelMessage, 
                LanguageManager.Instance.GetTextValue("Button.Yes"), 
                LanguageManager.Instance.GetTextValue("Button.No"),
                false
			);
			((MenuManagerMain)this.menuManager).genericPopup.OnLeft = this.SendToGarage;
			this.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
			
		}else{
			this.SendToGarage();
		}
	}
	
	private void SendToGarage() {
		// Charges the fixed send-to-garage cost first, then refreshes the status bar and menus so
		// the displayed money matches.
		PlayerData.TakeMoney(Props.GD_DRIVER_SENDTOGARAGE_COST,PlayerData.SPEND_TYPE.CANCEL_ACCIDENT, PlayerData.WeeklyBillTransaction.OTHER_EXPENCES);
		
		((MenuManagerMain)this.menuManager).statusInfo.updateElement();
		MenuBase.UpdateMenus();
		
		// Drops the job and moves the driver to the garage city, then copies the new position to
		// the map marker so both agree before saving.
		this.driverData.RemoveJob();
		this.driverData.SetToCity(this.driverData.Garage.city);
		MapDriver driverMap = this.mapViewer.GetMapDriver(this.driverData);
		driverMap.SetPosition(this.driverData.position);
		driverMap.updateElement();
		this.updateElement();
        DataManager.Instance.SaveCurrentGame(false);
	}
	
	private void ClickedRepair() {
		// Charges RepairCost before calling Repair; updateElement only enables this button when
		// PlayerData.HasMoney reports the cost as affordable.
		PlayerData.TakeMoney(this.currentDriverData.RepairCost,PlayerData.SPEND_TYPE.REPAIR_ACCIDENT, PlayerData.WeeklyBillTransaction.OTHER_EXPENCES);
		((MenuManagerMain)this.menuManager).statusInfo.updateElement();
		MenuBase.UpdateMenus();
		
		this.driverData.Repair();
		this.updateElement();
        DataManager.Instance.SaveCurrentGame(false);
	}
	
	private void ClickedCollectMoneyButton(){

		JobData job = this.driverData.currentJob;
        // Payout is the job result minus the driver's loan and the secure-driving bonus, clamped
        // at zero. For example, 1000 - 300 - 50 = 650, while 200 - 300 - 50 pays 0 instead of
        // charging the player.
        int rightMoneyAmount = Mathf.Max(0, job.JobResult - this.driverData.Loan - job.SecureDrivingBonus);
		Debug.Log("add income: "+rightMoneyAmount);
		
		PlayerData.AddMoney(rightMoneyAmount,PlayerData.EARN_TYPE.DRIVER_JOB, PlayerData.WeeklyBillTransaction.UNDEFINED);
		// Experience is taken from the job before RemoveJob drops it.
		this.driverData.AddExperience(job.JobExperience);
        this.driverData.RemoveJob();
        this.updateElement();
		((MenuManagerMain)this.menuManager).statusInfo.updateElement();
		MenuBase.UpdateMenus();
        DataManager.Instance.SaveCurrentGame(false);
	}
	
	private void ClickedDismissDriverButton(){
		// The popup names the driver as {0}; its left button runs DismissDriver.
		string fireMessage = LanguageManager.Instance.GetTextValue("Driver.DismissDriverPopUp.Message");
		fireMessage = fireMessage.Replace("{0}", this.driverData.Name);
		this.menuManager.genericPopup.InitWithLeftRightButtons(
			LanguageManager.Instance.GetTextValue("Driver.DismissDriverPopUp.Title"), 
			fireMessage, 
            LanguageManager.Instance.GetTextValue("Button.Yes"), 
            LanguageManager.Instance.GetTextValue("Button.No"),
            false
		);
		this.menuManager.genericPopup.OnLeft = this.DismissDriver;
		this.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
	}
    
	/// <summary>
	/// Unhooks OnDriverEvent before RemoveJob and DismissDriver, so any event they raise no longer
	/// reaches updateElement. After the marker is removed, driverData is cleared and the game saved
	/// before the panel closes; the next Open then picks a hired driver through CycleDrivers.
	/// </summary>
	private void DismissDriver(){
		//remove event here
		this.driverData.OnDriverEvent -= this.updateElement;
		
		//remove job and cancel penalties
		this.driverData.RemoveJob(); 
		
        this.driverData.DismissDriver();
		
		//remove driver on map
		this.mapViewer.removeDriver(this.driverData);
		
		this.driverData = null;
        DataManager.Instance.SaveCurrentGame(false);
		this.menuManager.CloseMenu(MenuManager.MenuState.MENU_DRIVER, false);
	}
	
	#endregion
	
	#region Close button & Back button
	
	/// <summary>
	/// Acts only when the driver panel is the top menu state, so a click while a popup sits above
	/// it is ignored.
	/// </summary>
	private void ClickedClose(){
		if(this.menuManager.state == this.menuState) {
			this.menuManager.CloseMenu(this.menuState, false);
			this.ExitModeAssignJobTutorial();
		}
	}
	
	/// <summary>
	/// Going back also stops the assign-job tutorial pulse.
	/// </summary>
	protected override void ClickBack () {
		base.ClickBack ();
		this.ExitModeAssignJobTutorial();
	}
	
	#endregion
	
	#region handle cycling between drivers on the left and right side of the menu
	
	private void ClickedLeft(){
		this.CycleDrivers(-1);
	}
	
	private void ClickedRight(){
		this.CycleDrivers(1);
	}
	
	#endregion
	
	#endregion
	
	/// <summary>
	/// Sets the driver is called from missions Menu when a driver is assigned.
	/// </summary>
	/// <param name='driverData'>
	/// Driver data.
	/// </param>
	public void SetDriver(DriverData driverData){
		
		// Removes the old driver's handlers before switching, so that driver's events stop
		// refreshing this panel.
		if(this.driverData != null){
			this.driverData.OnDriverEvent -= this.updateElement;
			this.driverData.OnUpdatePosition -= this.HighlightDriverRoute;
		}
		Debug.Log("Adding driver events");
		this.driverData = driverData;
		
		this.driverData.OnDriverEvent += this.updateElement;
		this.driverData.OnUpdatePosition += this.HighlightDriverRoute;
		
		//used to just select the last driver again
		this.mapViewer.lastDriverSelected = this.mapViewer.GetMapDriver(this.driverData);
		
		this.toggledRouteHighlight = false;
		//show profile pic of driver
		string name = driverData.name;
		// The profile material path is built from the driver's name field; if nothing is found
		// there, Resources.Load yields null and that null is assigned.
		Material driverMaterial = Resources.Load("Materials/Drivers/Materials/mat_driver_"+name) as Material; 
		profilePic.renderer.material = driverMaterial;
		
		this.updateElement();
	}
	
	/// <summary>
	/// Unhooks the driver events while the panel is disabled; SetDriver hooks them again.
	/// </summary>
	private void OnDisable(){
		Debug.Log("Removing driver events");
		if(this.driverData != null){
			this.driverData.OnDriverEvent -= this.updateElement;
			this.driverData.OnUpdatePosition -= this.HighlightDriverRoute;
		}
	}
	
	/// <summary>
	/// Runs on each OnUpdatePosition and draws the route from the driver's current node to the
	/// destination city while a job is running and not completed.
	/// </summary>
	private void HighlightDriverRoute() {
		if (this.driverData.currentJob != null && !this.toggledRouteHighlight && driverData.currentJob.jobState != JobData.JobState.COMPLETED) {
			mapViewer.HighlightRoute(
				this.currentDriverData.currentNodeID,
				this.driverData.currentDestCity
			);
		}
	}
	
	/// <summary>
	/// Sets the next driver when clicking the right / left button.
	/// </summary>
	/// <param name='dir'>
	/// Direction: 1,-1.
	/// </param>
	public void CycleDrivers(int dir){
		
		// Stops the old marker blinking; the null check covers a driver that has no map marker.
		MapDriver oldDriverMap = this.mapViewer.GetMapDriver(this.driverData);
		if(oldDriverMap != null){
			oldDriverMap.StopBlinking();
		}
		
		List<DriverData> drivers = DriverData.GetHiredDrivers();
		// IndexOf gives -1 for a driver not in the hired list, so stepping right from an absent
		// driver lands on index 0, which Open relies on.
		int index = drivers.IndexOf(this.driverData);
		index += dir;
		// From the jobs menu the index wraps: with 3 drivers, 2 + 1 = 3 becomes 0, and 0 - 1
		// becomes 2. Elsewhere, stepping off either end closes this panel and opens the player
		// menu. With no hired drivers, index 0 already counts as off the end.
		Debug.Log(index);
		
		// closing state depends on if its the MenuState.MENU_CITY_JOBS or the MenuStatus main menu
		if(this.menuManager.menuStates.Contains(MenuManager.MenuState.MENU_CITY_JOBS)){
			// when opened from the jobs menu, wrap around the list
			if(index < 0){ index = drivers.Count-1; 
			}else if(index >= drivers.Count){ index = 0; }
		}else{
			// close the driver menu and open the player menu when you are out of index
			if(index >= drivers.Count || index < 0) { 
				this.menuManager.CloseMenu(MenuManager.MenuState.MENU_DRIVER, false);
				this.menuManager.OpenSubMenu(MenuManager.MenuState.MENU_PLAYER,MenuManager.MenuState.DEFAULT);
				return;
			}
		}
		
		// The new marker blinks and the camera moves to it before SetDriver binds the panel.
		DriverData newDriver = drivers[index];
		MapDriver newDriverMap = this.mapViewer.GetMapDriver(newDriver);
		if(newDriverMap != null){
			newDriverMap.Blink();
			this.mapViewer.SetCameraTarget(newDriverMap.position);
		}
		this.SetDriver(newDriver);
		
		this.updateElement();
	}
	
	public override void Open ()
	{
		Debug.Log("Open driver menu");
		// A missing or no-longer-hired driver is replaced before opening; CycleDrivers(1) then
		// picks the first hired driver.
		if(this.driverData == null || !this.driverData.hired){
			Debug.LogWarning("Empty DriverData in DriverMenu or Driver got fired! - using index 0 Of HiredDrivers" );
			this.CycleDrivers(1);
		}
		base.Open ();
	}
	
	/// <summary>
	/// Opens through the base class without the driver check that Open performs.
	/// </summary>
	public virtual void OpenBase(){
		base.Open ();
	}
	
	public override void Close ()
	{
		base.Close ();
		// Route highlights drawn for this driver are cleared when the panel closes.
		this.mapViewer.ClearHighlights();
	}
	public override void updateElement ()
	{
		base.updateElement ();
		
		// Centres the camera on the driver's marker and brings it to the foreground; a missing
		// marker is only logged, and the rest of the refresh still runs.
		if(this.mapViewer.GetMapDriver(driverData) != null){
			this.mapViewer.SetCameraTarget(this.mapViewer.GetMapDriver(driverData).position);
			this.mapViewer.GetMapDriver(driverData).SetToFG();
		}else{
			Debug.LogError("MapDriver isnt present in the Map! Map gets initialized before LoadGame?");
		}
		
		if(this.menuManager.menuStates.Contains(MenuManager.MenuState.MENU_CITY_GARAGE)){
			this.leftButton.gameObject.SetActive(false);
			this.rightButton.gameObject.SetActive(false);
		}else{
			this.leftButton.gameObject.SetActive(true);
			this.rightButton.gameObject.SetActive(true);
		}		
		
		//Bottom info panel update
		this.driverName.text = this.driverData.Name;
		this.homeGarage.text = this.driverData.Garage.city.Name;
		
		
		//center info update
		this.currentLevel.text = this.driverData.experienceLevel.ToString();
		this.levelDescr.text = this.driverData.LevelDescr;
        // Progress is experience over the threshold for the current level, indexed from level 1.
        // At level 1 the table's first entry is used, so 50 XP against a threshold of 200 gives
        // 0.25.
        float xpProgress = (float)this.driverData.experience / (float)Props.GD_DRIVER_LEVELUP_XP[driverData.experienceLevel-1];
        progressBar.SetValue(xpProgress);
		
		//if the driver has a current job, show it
		
		if(this.driverData.currentJob != null){
			this.currentJobContainer.gameObject.SetActive(true);
			// A completed job shows the summary view and clears route highlights; a running job
			// shows the job item instead, with its component disabled.
			if(this.driverData.currentJob.jobState == JobData.JobState.COMPLETED) {
				currentJobTitle.text = LanguageManager.Instance.GetTextValue("Driver.JobTitle.JobSummary");
				this.currentJobInfo.gameObject.SetActive(false);
				this.currentJobSummary.gameObject.SetActive(true);
				this.currentJobSummary.Init(this.driverData.currentJob, this.driverData);
				this.mapViewer.ClearHighlights();
				toggledRouteHighlight = false;
			} else {
				this.currentJobTitle.text = LanguageManager.Instance.GetTextValue("Driver.JobTitle.CurrentJob");
				this.currentJobInfo.gameObject.SetActive(true);
				this.currentJobInfo.Init(0,this.driverData.currentJob);
				this.currentJobInfo.enabled = false;
				this.currentJobSummary.gameObject.SetActive(false);
			}
		}else{
			this.currentJobContainer.gameObject.SetActive(false);
		}
		
		//right panel update
		this.actionButton.gameObject.SetActive(false);
		this.actionLeftButton.gameObject.SetActive(false);
		this.actionRightButton.gameObject.SetActive(false);
		this.actionButton.enabled = true;
		this.actionLeftButton.enabled = true;
		this.actionRightButton.enabled = true;
		
		this.statusSpriteIdle.gameObject.SetActive(false);
		this.statusSpriteBusy.gameObject.SetActive(false);
		
		switch (this.driverData.currentStatus){
		case DriverData.DriverStatus.ACCIDENT:
			this.statusSprite.SetSprite("transparent");
			this.statusSpriteIdle.gameObject.SetActive(true);
			this.statusSpriteIdle.SetSprite("crash_icon_big");
			
			this.statusName.text = LanguageManager.Instance.GetTextValue( "Driver.State.Accident" );
			this.statusDescription.text = LanguageManager.Instance.GetTextValue( "Driver.State.AccidentText" );
			
			this.actionLeftLabel.text = LanguageManager.Instance.GetTextValue( "Driver.ButtonRepair" );
			this.actionLeftPriceLabel.text = SettingData.BuildCurrencyString (this.currentDriverData.RepairCost);
			this.actionLeftButton.gameObject.SetActive(true);
			
			this.actionRightLabel.text = LanguageManager.Instance.GetTextValue( "Driver.ButtonSendToCity" );
			this.actionRightPriceLabel.text = SettingData.BuildCurrencyString( Props.GD_DRIVER_SENDTOGARAGE_COST );
			this.actionRightButton.gameObject.SetActive(true);
			
			// Affordability decides whether each accident action is enabled; the buttons stay
			// visible either way.
			this.actionLeftButton.enabled = (PlayerData.HasMoney(this.currentDriverData.RepairCost) ? true: false);
			this.actionRightButton.enabled = (PlayerData.HasMoney( Props.GD_DRIVER_SENDTOGARAGE_COST ) ? true: false);
			break;
		case DriverData.DriverStatus.BUSY:
			
			this.actionLabel.text = LanguageManager.Instance.GetTextValue( "Driver.ButtonCancelJob" );
			this.actionPriceLabel.text = SettingData.BuildCurrencyString (this.driverData.currentJob.FiendForCancel);
			
			this.statusSprite.SetSprite("transparent");
			this.statusSpriteBusy.gameObject.SetActive(true);
			
			this.statusName.text = LanguageManager.Instance.GetTextValue( "Driver.State.Busy" );
			
			
			string busyStatusText = LanguageManager.Instance.GetTextValue( "Driver.State.BusyText" );
			busyStatusText = busyStatusText.Replace("{0}", this.driverData.currentJob.cargo.Name);
			busyStatusText = busyStatusText.Replace("{1}", this.driverData.currentJob.startCity.Name);
			busyStatusText = busyStatusText.Replace("{2}", this.driverData.currentJob.destinationCity.Name);
			
			// With under one unit left, the {3} slot says the driver arrives soon. Otherwise it
			// gets the time-left text, whose {9} receives the estimate rounded by the "0" format,
			// so 3.6 becomes 4.
			if(driverData.estTimeLeft < 1.0f) {
				busyStatusText = busyStatusText.Replace("{3}", LanguageManager.Instance.GetTextValue ("Driver.State.ArrivesSoon"));
			} else {
				busyStatusText = busyStatusText.Replace("{3}", LanguageManager.Instance.GetTextValue("Driver.State.TimeLeft"));
				busyStatusText = busyStatusText.Replace ("{9}", driverData.estTimeLeft.ToString("0"));
			}
			statusDescription.text = busyStatusText;
			
			this.actionButton.gameObject.SetActive(true);
			// Cancelling is enabled only when the cancel fee is affordable.
			this.actionButton.enabled = (PlayerData.HasMoney(this.driverData.currentJob.FiendForCancel) ? true: false);
			
			break;
		case DriverData.DriverStatus.COLLECT_CASH:
			
			this.actionLabel.text = LanguageManager.Instance.GetTextValue( "Driver.ButtonCollectMoney" );
            // The shown amount is the unclamped difference, while ClickedCollectMoneyButton pays
            // no less than zero.
            this.actionPriceLabel.text = SettingData.BuildCurrencyString(this.driverData.currentJob.JobResult - this.driverData.Loan - driverData.currentJob.SecureDrivingBonus);
			
			this.statusSprite.SetSprite("marker_hand");
			
			this.statusName.text = LanguageManager.Instance.GetTextValue( "Driver.State.CollectCash" );
			string collectCashStatusText = LanguageManager.Instance.GetTextValue( "Driver.State.CollectCashText" );
			collectCashStatusText = collectCashStatusText.Replace("{0}", driverData.currentJob.cargo.Name);
            int rightMoneyAmount = this.driverData.currentJob.JobResult - this.driverData.Loan - driverData.currentJob.SecureDrivingBonus;
			collectCashStatusText = collectCashStatusText.Replace("{1}", SettingData.BuildCurrencyString (rightMoneyAmount));
			this.statusDescription.text = collectCashStatusText;
			
			this.actionButton.gameObject.SetActive(true);
			break;
		case DriverData.DriverStatus.IDLE:
			this.statusSprite.SetSprite("transparent");
			this.statusSpriteIdle.gameObject.SetActive(true);
			this.statusSpriteIdle.SetSprite("idle_icon_big");
			
			this.statusName.text = LanguageManager.Instance.GetTextValue( "Driver.State.Idle" );
			this.statusDescription.text = LanguageManager.Instance.GetTextValue( "Driver.State.IdleText" );

			// With the jobs menu open, the idle driver gets only the single assign button.
			// Otherwise the left button opens the jobs menu and the right one dismisses the
			// driver.
			if(this.menuManager.menuStates.Contains(MenuManager.MenuState.MENU_CITY_JOBS)){
				//only Assign Job
				this.actionLabel.text = LanguageManager.Instance.GetTextValue( "Driver.ButtonAssignJob" );
				this.actionPriceLabel.text = string.Empty;
				this.actionButton.gameObject.SetActive(true);
			}else{
				//Other Actions
				this.actionLeftLabel.text = LanguageManager.Instance.GetTextValue( "Driver.ButtonAssignJob" );
				this.actionLeftPriceLabel.text = string.Empty;
				this.actionLeftButton.gameObject.SetActive(true);
				
				this.actionRightLabel.text = LanguageManager.Instance.GetTextValue( "Driver.ButtonDismiss" );
				this.actionRightPriceLabel.text = string.Empty;
				this.actionRightButton.gameObject.SetActive(true);
				
			}
			
			break;
			
		}
		
		this.actionLabel.Commit();
	}
	
	/// <summary>
	/// Pulses the left action button, which is the assign-job button for an idle driver outside the
	/// jobs menu; that button needs a ButtonPulsar component.
	/// </summary>
	public void EnterModeAssignJobTutorial() {
		if(this.actionLeftButton != null) {
			this.actionLeftButton.GetComponent<ButtonPulsar>().StartPulse();
		}
	}
	
	public void ExitModeAssignJobTutorial() {
		if(this.actionLeftButton != null) {
			this.actionLeftButton.GetComponent<ButtonPulsar>().StopPulse(false);
		}
	}
}
