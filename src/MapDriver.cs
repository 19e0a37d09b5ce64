/*
 * Shows one driver as a clickable map marker and keeps it in step with that driver's DriverData.
 * Init places the marker and subscribes updateElement to OnDriverEvent, and OnDestroy removes that
 * subscription. Whenever the driver has a route, updateElement starts a coroutine that advances
 * the driver every 0.2 real seconds, moves and flips the marker, and can make the camera follow
 * it. The status flag sprite reflects the driver's current status, and selecting the marker opens
 * the driver menu for it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapDriver : MapElement{
	
	public tk2dUIItem driverButton;
	public GameObject statusFlag;
	public tk2dSprite statusSprite;
	public tk2dSprite[] outlineSprites;
	
	private DriverData driver;
	/// <summary>
	/// Set true inside the coroutine's loop and false when the loop ends or is stopped;
	/// StartRealtimeDriving checks it to avoid starting a second coroutine.
	/// </summary>
	private bool isDriving;

	
	public void Init(DriverData driver){
		base.Init (driver.position);
		this.driver = driver;
		this.driver.OnDriverEvent += this.updateElement;
		this.driverButton.OnClick += this.Clicked;
		this.updateElement();
	}
	
	//get DriverData from DriverMarker for load/save
	public DriverData driverData{
		get{ return driver; }
	}
	
	private void OnDestroy(){
		if(this.driver != null){ 
			this.driver.OnDriverEvent -= updateElement; 
		}
	}
	
	private void Clicked(){
		// A click only selects the driver while the top state is the game, headquarter choice or
		// city view; in any other state the click is ignored.
		if(
            this.menuManager.state == MenuManager.MenuState.MENU_GAME ||
            this.menuManager.state == MenuManager.MenuState.MENU_CHOOSE_HEADQUARTER ||
            this.menuManager.state == MenuManager.MenuState.MENU_CITY
		){
			Debug.LogWarning("menuManager.state != MenuManager.MenuState.MENU_GAME: " + this.menuManager.state);
			Debug.LogWarning("Returning at beginning of Select()!");
			this.Select();
		}
	}
	
	/// <summary>
	/// Records itself as the last selected driver, fills the driver menu, opens it over the game
	/// view and centres the camera on the marker.
	/// </summary>
	public override void Select (){
		base.Select ();
		this.mapViewer.lastDriverSelected = this;
		
		(this.menuManager as MenuManagerMain).driversMenu.SetDriver(this.driverData);
		this.menuManager.OpenSubMenu(MenuManager.MenuState.MENU_DRIVER, MenuManager.MenuState.MENU_GAME);
		this.mapViewer.SetCameraTarget(this.position);
		this.updateElement();
	}
	
	public override void Deselect (){
		base.Deselect();
		if(this.menuManager.menuStates.Contains(MenuManager.MenuState.MENU_DRIVER)){
			this.menuManager.CloseMenu(MenuManager.MenuState.MENU_DRIVER, false);
		}
		this.updateElement();
	}
	
	#region Realtime Driving
	
	public void StartRealtimeDriving(){
		
		if (!isDriving) {
			Debug.Log("Starting RT Driving");
			// Started by name so that EndRealtimeDriving can stop it with StopCoroutine using the
			// same name.
			StartCoroutine("UpdateDriverPosition");
		}
	}
	
	public void EndRealtimeDriving(){
		if (isDriving) {
			StopCoroutine("UpdateDriverPosition");
		}
		isDriving = false;
	}
	
    private IEnumerator UpdateDriverPosition() {
		// Loops while the driver has a route and is BUSY; each pass advances the driver, moves the
		// marker, and faces it left when x decreased.
		while(driverData.currentRoute != null && driver.currentStatus == DriverData.DriverStatus.BUSY){
			Vector2 lastPosition = driverData.position;
			driverData.DriveInRT();
			this.SetPosition(driverData.position);
			isDriving = true;
			
			bool driveToLeft = (lastPosition.x - driverData.position.x) > 0 ? true : false;
			this.driverButton.GetComponent<tk2dSprite>().FlipX = driveToLeft;
			
			foreach(tk2dSprite outline in outlineSprites){
				outline.FlipX = driveToLeft;
			}
			// set camera to follow driver map marker when its the last selected
			if(this.Equals(this.mapViewer.lastDriverSelected)
			   && MenuManager.MenuState.MENU_DRIVER.Equals(menuManager.menuStates.Last())
			){
				// The camera follows only while this marker is the last selected driver and the
				// driver menu is the newest menu state.
				this.mapViewer.SetCameraTarget(this.position);
			}
			
			yield return StartCoroutine(CustomTime.WaitForRealSeconds(0.2f));
		}
		isDriving = false;
    }	
	
	#endregion
	
	#region visual updates
	
	public override void updateElement () {
		base.updateElement();
        if (driverData.currentRoute != null)
        {
            StartRealtimeDriving();
        }
        // The enum's default status and BUSY show no flag. Every other listed status shows a flag
        // with its own sprite, collect cash also moves the marker to the foreground, and idle
        // moves it to the background.
        if (driver.currentStatus == default(DriverData.DriverStatus) || driver.currentStatus == DriverData.DriverStatus.BUSY)
        {
            statusFlag.SetActive(false);
            return;
        }
        statusFlag.SetActive(true);

        switch (driver.currentStatus)
        {
		case DriverData.DriverStatus.COLLECT_CASH:
			this.statusSprite.SetSprite("marker_money");
			this.SetToFG();
			break;
		case DriverData.DriverStatus.IDLE:
			this.statusSprite.SetSprite("marker_exclamation");
			this.SetToBG();
			break;
		case DriverData.DriverStatus.LOST:
			this.statusSprite.SetSprite("marker_question");
			break;
		case DriverData.DriverStatus.ACCIDENT:
			this.statusSprite.SetSprite("marker_energy");
			break;
		case DriverData.DriverStatus.SLEEP:
			this.statusSprite.SetSprite("marker_sleep");
			break;
		case DriverData.DriverStatus.UNPAID_LEASE:
			this.statusSprite.SetSprite("marker_hand");
			break;
        }
	}
	
	#endregion
}
