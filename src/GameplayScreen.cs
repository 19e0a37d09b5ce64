/*
 * Drives the in-game driving HUD. It wires its buttons to GameManager, reads player, job and
 * settings state from DataManager and shows or hides controls, gauges and navigation to match.
 * Awake registers click handlers and picks the first layout from the tutorial state. Setup must
 * run once the truck exists, so that the speedometer and reverse beep are bound to it. After that,
 * every Open or OnEnable runs updateElement, which restarts the gauges and recomputes steering,
 * navigation and GPS visibility. Reset and travel actions either go through driving-mode
 * notifications or reload the driving scene.
 */
using UnityEngine;

public class GameplayScreen : MenuBase 
{
	public tk2dUIItem menuButton;
	public tk2dUIItem detachTrailerButton;
	public tk2dUIItem cameraButton;
	public tk2dUIItem saveButton;
	public tk2dUIItem buttonReset;
	public tk2dUIItem buttonSteerLeft;
	public tk2dUIItem buttonSteerRight;
	public _SteeringSlider steeringSlider;
	public tk2dUIItem buttonThrottle;
	public tk2dUIItem buttonBrake;
	public Tempomat tempomat;
	public tk2dUIItem buttonLookLeft;
	public tk2dUIItem buttonLookRight;
	public tk2dUIItem buttonMirrorLeft;
	public tk2dUIItem buttonMirrorRight;
	public Speedmeter speedmeter;
	public AccidentMeter accidentMeter;
	public BackwardsBeepSound backwardsBeepSound;

	public GPSController gpsController;
	public GameObject distanceLeft;
	public tk2dTextMesh jobDestination;
	public SpeedTrapFlash speedTrapFlash;

	public tk2dTextMesh debugMessage;

	public GameObject statusInfo;

	// cheats
	public tk2dUIItem buttonCheatsSwitch;
	public GameObject cheats;
	public tk2dTextMesh cheatMessage;

	// private vars
	CameraController _camController;
	AttachableTrailer attachableTrailer;

	[HideInInspector] 	public bool showSteeringElements = true;
	public bool controlsEnabled = false;
	
	/// <summary>
	/// Set once a STARTED job has been seen; CheckGPSConditions uses it to decide whether the GPS
	/// shows while the truck is in a garage. The shown code only ever sets it to true.
	/// </summary>
	bool jobCatched;

	#region base methods
	
	/// <summary>
	/// After the tutorial every control is shown without pulsing, and the trailer button is then
	/// hidden again and set to pulse for when ShowDetachButton reveals it. During the tutorial
	/// every control is hidden and passed the pulse flag, and steering stays hidden through
	/// showSteeringElements.
	/// </summary>
	void Awake(){
	
		// adds all event Listener
		menuButton.OnClick += ClickedMenu;
		saveButton.OnClick += ClickedSave;
		cameraButton.OnClick += ClickCamera;
		detachTrailerButton.OnClick += ClickDetachTrailer;
		buttonReset.OnClick += ClickResetTruck;
		buttonCheatsSwitch.OnClick += ClickCheats;

		cheats.SetActive(DebugHelper.IsCheatsEnabled);

		// check tutorial state
		if (DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.COMPLETE) {
			showSteeringElements = true;
			SetAllElements(true, false);
			detachTrailerButton.gameObject.SetActive(false);
			detachTrailerButton.GetComponent<ButtonPulsar>().autopulse = true;
		} else{
			showSteeringElements = false;
			SetAllElements(false,true);
		}

		cheatMessage.text = "Build 6728";

		GameManager.Instance.RegisterGameplayScreen(this);

	}

	/// <summary>
	/// Gyroscope steering gets no touch input, so the screen is kept from sleeping while the HUD is
	/// enabled; OnDisable gives the timeout back to the system setting.
	/// </summary>
	void OnEnable(){


		if (DataManager.Instance.settings.steeringType == SettingData.SteeringType.Gyroscope) {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		updateElement();
	}

	void OnDisable(){
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	void Update () {
		// Android back and menu keys only pause while the menu manager is in driving mode, so they
		// do nothing while another menu is active.
		if(IsAndroidBackButtonPressed() || IsAndroidMenuButtonPressed()){
			if(menuManager.state == MenuManager.MenuState.DRIVING_MODE ){
				GameManager.Instance.PauseGame();
			}
		}
	}

	#endregion

	#region central methods
	
	/// <summary>
	/// Needs GameManager.Instance.Truck to exist. It replaces the inspector's backwardsBeepSound
	/// with the component on the truck's "BackwardsDriveSound" child, and inited is set even when
	/// the truck is missing.
	/// </summary>
	public void Setup(){
		if(GameManager.Instance.Truck != null){
			speedmeter.RegisterDriveTrain(GameManager.Instance.Truck.GetComponent<Drivetrain>());
			backwardsBeepSound = GameManager.Instance.Truck.transform.FindChild("BackwardsDriveSound").GetComponent<BackwardsBeepSound>();
		}else{
			Debug.LogError("Cant Setup GameplayScreen! Truck not present!");
		}
		
		inited = true;
		updateElement();
	}

	protected override void Init ()
	{
		base.Init ();
		menuState = MenuManager.MenuState.DRIVING_MODE;
	}

	public void UpdateScreen(){
		
	}

	/// <summary>
	/// Looked up lazily and cached; if no CameraController is in the scene the field stays null and
	/// the search runs again on the next access.
	/// </summary>
	CameraController cameraController{
		get{
			if (_camController == null) {
				_camController = FindObjectOfType<CameraController>();
			}
			return _camController;
		}
	}

	#endregion

	#region callbacks

	void ClickedMenu(){
		GameManager.Instance.PauseGame();
	}
	
	void ClickedSave(){
		GameManager.Instance.SaveGame();
	}

	void ClickCamera(){
		cameraController.ToggleCamera();
	}

	/// <summary>
	/// An attached trailer takes priority: it is detached even if an attachableTrailer is also
	/// stored. Attaching only happens when no trailer is attached and ShowDetachButton stored one.
	/// Both paths hide the button and play the hitch sound on the truck's "AttachTrailerSound"
	/// child.
	/// </summary>
	void ClickDetachTrailer(){
		
		TrailerController trailerController = GameManager.Instance.TrailerController;

		
		if(GameManager.Instance.Trailer != null){
			trailerController.attachedTrailer.canAttach = false;
			trailerController.DetachTrailer();
			HideDetachButton();
			var gameObject = GameManager.Instance.Truck.transform.FindChild("AttachTrailerSound").gameObject;
			SoundManager.PlaySound( SoundManager.AddSound( gameObject,SoundManager.Sounds.Car_Attach_Trailer, "channel_sfx", Props.AUDIO_PRIORITIES.DEFAULT), 1.0f );
		}
		
		else if(attachableTrailer != null){
			trailerController.AttachTrailer(attachableTrailer);
			HideDetachButton();
			var gameObject = GameManager.Instance.Truck.transform.FindChild("AttachTrailerSound").gameObject;
			SoundManager.PlaySound( SoundManager.AddSound( gameObject,SoundManager.Sounds.Car_Attach_Trailer, "channel_sfx", Props.AUDIO_PRIORITIES.DEFAULT), 1.0f );
		}
		
		else{
			Debug.LogError("There must be a Trailer to attach/detach!");
		}
	}

	/// <summary>
	/// During the tutorial a reset is free. Afterwards a job without an attached trailer offers a
	/// return to the trailer. Otherwise the fine is GD_FINE_RESET_POSITION times the player level,
	/// so level 3 costs three times the base. If the player can pay, the offer is the company (job)
	/// or headquarters (no job); if not, a headquarters notification is shown.
	/// </summary>
	void ClickResetTruck(){
		// in Tutorial datamanager knows the state
		if(PlayerData.CompletedTutorial){
			if(DataManager.Instance.playerData.currentJob != null && !DataManager.Instance.playerData.isAttached){
				NotificationsDrivingmode.ResetTruckToTrailerNotification();
			}else{
				if(PlayerData.HasMoney(Props.GD_FINE_RESET_POSITION * DataManager.Instance.playerData.level)){
					// normal job and attached
					if(DataManager.Instance.playerData.currentJob != null){
						NotificationsDrivingmode.ResetTruckToCompanyNotification();
					}else{
						// HQ and attached
						NotificationsDrivingmode.ResetTruckPlayerToHeadQuarter();
					}
				}else{
					NotificationsDrivingmode.ResetTruckHQNotification();
				}
			}
		}else{
			NotificationsDrivingmode.ResetTruckPositionFreeNotification();
		}

	}

	void ClickCheats(){
		cheats.SetActive(!cheats.activeSelf);
	}

	// like in the tutorial we allow to reset the truck free
	public void ResetTruckPosFree(){
		ResetTruckPos(false);
	}

	public void UpdateStatusInfo(){
		statusInfo.GetComponent<StatusInfo>().updateElement();
	}

	/// <summary>
	/// The fine charged here uses the same level-scaled formula as the check in ClickResetTruck.
	/// Cruise control is switched off before the truck goes back to the previous road; then
	/// gameplay resumes and nearby traffic is cleared.
	/// </summary>
	public void ResetTruckPos(bool costsMoney=true){
		if(costsMoney){
					// City Tow Vehicle
					PlayerData.TakeMoney(Props.GD_FINE_RESET_POSITION * DataManager.Instance.playerData.level, PlayerData.SPEND_TYPE.STREET_TOW, PlayerData.WeeklyBillTransaction.OTHER_EXPENCES);
		}
		
		tempomat.SetEnabled(false);
		GameManager.Instance.Truck.GetComponent<PlayerTruck>().ResetToPreviousRoad();
		GameManager.Instance.ContinueGameplay();
		GameManager.Instance.destroyCarsAroundPlayer();

	}

	// the positioning is handled in LoadDrivingScene
	public void ResetTruckToHQ()
		{
			// The game is saved before leaving driving mode, so the headquarters reset is already
			// stored when the driving scene loads.
			if (DataManager.Instance.playerData.headquarter != null )
				{
					PlayerData.ResetToHQ ();
					DataManager.Instance.SaveCurrentGame (false);
					LoadingManager.Instance.ExitDrivingMode ();
				}
			else
				{
					NotificationsDrivingmode.TruckResetErrorNotification ();
				}
		}

	// the positioning is handled in LoadDrivingScene
	public void TeleportTruck(object _dataParameters){

		if (DataManager.Instance.playerData.headquarter != null )
			{
				LoadingManager.Instance.reloadDrivingMode = true;
				DataManager.Instance.playerData.isInGarage = true;
				DataManager.Instance.playerData.currentCity = CityData.Get ((int)_dataParameters);
				// manual save
				GameManager.Instance.SaveGame();
				LoadingManager.Instance.LoadDrivingMode();
			}
		else
			{
				NotificationsDrivingmode.TruckResetErrorNotification();
			}

	}

	public void TeleporterReached(PlayerTruck _player, TeleporterArea _area){
		// No travel offer is shown while a popup is already open; the player has to reach the area
		// again afterwards.
		if(!menuManager.isPopupOpen){
			NotificationsDrivingmode.TeleportTruckNotification( _area.GetOtherCityIndex() );
		}
	}

	// Trailer Buttons
	
	public void ShowDetachButton(AttachableTrailer trailer=null){
		if(!trailer && !GameManager.Instance.Trailer){
			Debug.LogError("Cant show a detach Button because there is no related Trailer assigned!");
		}else{
			attachableTrailer = trailer;
			detachTrailerButton.gameObject.SetActive(true);
		}

	}
	
	public void HideDetachButton(){
		// Clearing the stored trailer keeps a later click from attaching a trailer that is no
		// longer in reach.
		attachableTrailer = null;
		detachTrailerButton.gameObject.SetActive( false );
	}



	#endregion

	
	#region update Helpers

	public void UpdateSteeringType(){
		if(showSteeringElements){
			if(DataManager.Instance.settings.steeringType == SettingData.SteeringType.Buttons){
				steeringSlider.gameObject.SetActive(false);
				buttonSteerLeft.gameObject.SetActive(true);
				buttonSteerRight.gameObject.SetActive(true);
			}else{
				steeringSlider.gameObject.SetActive(true);
				buttonSteerLeft.gameObject.SetActive(false);
				buttonSteerRight.gameObject.SetActive(false);
			}
			
			// Gyroscope steering lands in the slider branch above, so the slider is switched off
			// again here, leaving no on-screen steering control.
			if(DataManager.Instance.settings.steeringType == SettingData.SteeringType.Gyroscope){
				steeringSlider.gameObject.SetActive(false);
			}

		}else{
			steeringSlider.gameObject.SetActive(false);
			buttonSteerLeft.gameObject.SetActive(false);
			buttonSteerRight.gameObject.SetActive(false);
		}

	}

	public void UpdateCockpitView(bool canViewLeft=false, bool canViewRight=false){

		buttonLookLeft.gameObject.SetActive(canViewLeft);
		buttonLookRight.gameObject.SetActive(canViewRight);

	}

	public void UpdateCameraButton(){
	
		if (cameraController != null && cameraButton.GetComponentInChildren<tk2dTextMesh>() != null){
			// The index is zero-based, so index 0 of three camera types reads "1/3".
			cameraButton.GetComponentInChildren<tk2dTextMesh>().text = ""+(cameraController.toggleIndex+1) +"/"+cameraController.cameraTypes.Length;
			
		}


	}

	public void UpdateNavi(){
		
		bool activated = false;
		
		if(DataManager.Instance.playerData.currentJob != null){


			// true_ means the job is STARTED and false_ means ACCEPTED. After the tutorial the
			// destination panel shows for either state; during the tutorial it shows only once the
			// job is STARTED.
			var true_ = (DataManager.Instance.playerData.currentJob.jobState == JobData.JobState.STARTED)?true:false;
			var false_ = (DataManager.Instance.playerData.currentJob.jobState == JobData.JobState.ACCEPTED)?true:false;
			var cond = (DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.COMPLETE)?true:false;
			
			// normal navigation
			if(cond){
				activated = (true_ || false_);
			}else{
				activated = (true_);
			}



		}

		jobDestination.transform.parent.gameObject.SetActive(activated);

	}

	public void CheckGPSConditions(bool supressNavi=false){
		bool indicator_show = false;
		
		// we dont want to see it in the tutorial till the distance to cities is established
		if(DataManager.Instance.playerData.currentJob!=null){
			var true_ = (DataManager.Instance.playerData.currentJob.jobState == JobData.JobState.STARTED)?true:false;
			var false_ = (DataManager.Instance.playerData.currentJob.jobState == JobData.JobState.ACCEPTED)?true:false;

			if(true_){
				// A STARTED job points to its destination city, and an ACCEPTED job points to its
				// start city where the cargo is picked up.
				jobDestination.text = DataManager.Instance.playerData.currentJob.destinationCity.Name;
			}
			
			if(false_){
				jobDestination.text = DataManager.Instance.playerData.currentJob.startCity.Name;
			}

			if(false_ && !DataManager.Instance.playerData.isInGarage){
				indicator_show = true;
			}
			
			// When called through updateElement, a STARTED job has already set jobCatched, so this
			// case only applies when the method is called directly before that. Example: STARTED,
			// in garage and jobCatched false gives a visible indicator; the same job with
			// jobCatched true gives a hidden one.
			if(true_ &&  DataManager.Instance.playerData.isInGarage && !jobCatched){
				indicator_show = true;
			}
			
			if(true_ && !DataManager.Instance.playerData.isInGarage){
				indicator_show = true;
				jobCatched = true;
			}
		}
		
		
		// supressNavi hides only the GPS arrow; the distance display still follows indicator_show.
		if(supressNavi){
			gpsController.gameObject.SetActive(false);
		}else{
			gpsController.gameObject.SetActive(indicator_show);	
		}
		distanceLeft.gameObject.SetActive(indicator_show);
	}
	
	
	/// <summary>
	/// Menu and steering controls always get StopPulse(false); every other control gets the
	/// caller's autopulse flag.
	/// </summary>
	public void SetAllElements(bool active, bool autopulse){

		menuButton.gameObject.SetActive(active);
		menuButton.GetComponent<ButtonPulsar>().StopPulse(false);

		
		buttonReset.gameObject.SetActive( active );
		buttonReset.GetComponent<ButtonPulsar>().StopPulse(autopulse);
		
		cameraButton.gameObject.SetActive( active );
		cameraButton.GetComponent<ButtonPulsar>().StopPulse(autopulse);
		
		buttonLookLeft.gameObject.SetActive( active );
		buttonLookLeft.GetComponent<ButtonPulsar>().StopPulse(autopulse);
		
		buttonLookRight.gameObject.SetActive( active );
		buttonLookRight.GetComponent<ButtonPulsar>().StopPulse(autopulse);
		
		buttonMirrorLeft.gameObject.SetActive( active );
		buttonMirrorLeft.GetComponent<ButtonPulsar>().StopPulse(autopulse);
		
		buttonMirrorRight.gameObject.SetActive( active );
		buttonMirrorRight.GetComponent<ButtonPulsar>().StopPulse(autopulse);
		
		accidentMeter.gameObject.SetActive( active );
		accidentMeter.GetComponent<ButtonPulsar>().StopPulse(autopulse);
		
		gpsController.gameObject.SetActive( active );
		gpsController.GetComponent<ButtonPulsar>().StopPulse(autopulse);

		tempomat.gameObject.SetActive( active );
		tempomat.GetComponent<ButtonPulsar>().StopPulse(autopulse);
		
		buttonThrottle.gameObject.SetActive( active );
		buttonThrottle.GetComponent<ButtonPulsar>().StopPulse(autopulse);
		
		buttonBrake.gameObject.SetActive( active );
		buttonBrake.GetComponent<ButtonPulsar>().StopPulse(autopulse);
		
		buttonSteerLeft.gameObject.SetActive( active );
		buttonSteerLeft.GetComponent<ButtonPulsar>().StopPulse(false);
		
		buttonSteerRight.gameObject.SetActive( active );
		buttonSteerRight.GetComponent<ButtonPulsar>().StopPulse(false);
		
		steeringSlider.gameObject.SetActive( active );
		steeringSlider.GetComponent<ButtonPulsar>().StopPulse(false);
		
		detachTrailerButton.gameObject.SetActive( active );
		detachTrailerButton.GetComponent<ButtonPulsar>().StopPulse(autopulse);

	}

	#endregion

	#region Public Methods
	
	public override void Open(){
		base.Open ();
		updateElement();
		
		// Controls accept input only between Open and Close.
		controlsEnabled = true;
	}
	
	public override void Close(){
		base.Close ();
		controlsEnabled = false;
	}
	
	public override void updateElement(){

		base.updateElement ();


		UpdateSteeringType();
		UpdateNavi();
		
		// Gauges and cruise control are restarted on each refresh. The beep is null-checked
		// because it is only assigned in Setup when the truck exists.
		speedmeter.StartSpeedmeter();
		accidentMeter.StartMeter();
		tempomat.TempomatUpdate();
		if(backwardsBeepSound != null)
				backwardsBeepSound.StartBackwardsSoundCheck();


		// status info only after tutorial
		statusInfo.gameObject.SetActive( (DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.COMPLETE));



		// indicator only when started
		if(DataManager.Instance.playerData.currentJob != null && DataManager.Instance.playerData.currentJob.jobState == JobData.JobState.STARTED){
			// Must be set before CheckGPSConditions runs, so that a STARTED job keeps its
			// indicator inside a garage.
			jobCatched = true;
		}
		CheckGPSConditions();
	}
	
	
	#endregion
	
	
	#region Debug
	
	public void DebugMessage(string text){
		if(debugMessage != null){
			debugMessage.text = text;
		}
	}
	
	#endregion

}
