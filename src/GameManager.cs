/*
 * Runs driving mode as one persistent scene object: it tracks the player truck, the trailers and
 * the company areas that register with it, and turns their events into job progress, navigation
 * targets, markers, tutorial hints and UI changes. RegisterGameplayScreen has to come before
 * RegisterTruck, which calls Setup on the screen and then ResumeGame(false) to rebuild trailers,
 * navigation and markers from the saved current job. Job flow: attaching a trailer in the start
 * city of an ACCEPTED job starts delivery, and detaching it in the destination city completes it.
 * Separately, a coroutine saves and backs up the game on tick counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Public constant for background music volume.
	/// </summary>
	public const float BACKGROUND_MUSIC_VOLUME = 0.2f;

	[HideInInspector]
	public AudioSource backgroundMusicSource;
	[HideInInspector]
	public int oldExperienceValue = 0;

	/// <summary>
	/// Game phase that drives tutorial branching: TUTORIAL_DETACH stops job completion on detach,
	/// TUTORIAL_NAVI enables the company-area hint, and TUTORIAL_COMPLETED lets the Android back
	/// button finish the tutorial.
	/// </summary>
	public enum GameState {
		DEFAULT = 0,
		TUTORIAL_INTRO = 1,
		TUTORIAL_TRAILER = 2,
		TUTORIAL_ATTACH = 3,
		TUTORIAL_NAVI = 4,
		TUTORIAL_COMPANY_AREA = 5,
		TUTORIAL_DETACH = 6,
		TUTORIAL_COMPLETED = 7,
		TUTORIAL_CAMERA = 8,
		TUTORIAL_CAMERA_MOVE = 9,
		TUTORIAL_CRUISE_CONTROL = 10,
		TUTORIAL_MAP = 11,
		FREEPLAY = 12,
		JOB = 13
	}
	
	public delegate void TruckEvent();
	/// <summary>
	/// Static hooks raised at the end of HandleAttachTrailer and HandleDetachTrailer, after job
	/// state, navigation and markers are updated, so listeners see the new state.
	/// </summary>
	public static TruckEvent OnAttachTrailer;
	public static TruckEvent OnDetachTrailer;

	public GameplayScreen gameplayScreen;
	private GameObject truck;
	private TrailerController trailerController;
	private AttachableTrailer currentTrailer;
	private CompanyArea currentCompanyArea;

	/// <summary>
	/// Seconds waited between passes of SaveGameInterval. Awake sets it to 120.
	/// </summary>
	private float saveTickInterval = 0f;
	/// <summary>
	/// Counts down once per SaveGameInterval pass. At zero an interval save runs and the counter is
	/// set back to 8. SaveGame also sets it to 8, so any manual save pushes the next interval save
	/// back.
	/// </summary>
	private int saveTick = 0;
	
	/// <summary>
	/// Backup countdown that works like saveTick but starts from 5. CompleteTutorial sets it to 0,
	/// so the next loop pass makes a backup.
	/// </summary>
	private int backUpTick = 0;
	
	public GameState currentGameState = GameState.DEFAULT;

	public bool showNotifications = true;
	
	/// <summary>
	/// Trailers and company areas that have registered. UpdateTrailerSpawning and
	/// UpdatePositionMarkers read only these lists, so objects that have not registered are
	/// ignored.
	/// </summary>
	private List<AttachableTrailer> trailers = new List<AttachableTrailer>();
	private List<CompanyArea> companyAreas = new List<CompanyArea>();

	#region Singleton
	
	private static GameManager instance;
	
	/// <summary>
	/// Tells whether an instance exists, without the lazy creation that Instance would trigger.
	/// </summary>
	public static bool instanceAlive {
		get {
			return (instance != null);
		}
	}

	public static GameManager Instance {
		get {
			// Lazy lookup: reuses a GameManager already in the scene, or else adds one to a new
			// GameObject. Either way the result is cached in the static field.
			if (instance == null) {
				// First we try to find if there is an GameManager already placed in the scene
				instance = GameObject.FindObjectOfType(typeof(GameManager)) as GameManager;
				if (instance == null) {
					// If we didn't find one, we create one of our prefab to be placed in the scene
					Debug.Log("Creating GameManager");
					GameObject go = new GameObject("GameManager");
					instance = go.AddComponent<GameManager>();
				}
			}
			return instance; 
		}
	}
	
	/// <summary>
	/// Clears only the cached static reference and leaves the GameObject alone. The next Instance
	/// access searches the scene again.
	/// </summary>
	public static void Destroy() {
		instance = null;
	}

	#endregion Singleton
	
	/// <summary>
	/// Initial countdowns. With a 120-second wait, saveTick 8 reaches 0 on the eighth pass (about
	/// 840 s after start), then every 960 s. backUpTick 5 first fires at about 480 s, then every
	/// 600 s.
	/// </summary>
	void Awake() {
		saveTick = 8;
		backUpTick = 5;
		saveTickInterval = 120f;
	}
	
	void Start() {
		// Setup
		InitGame();
	}

	#region Getters
	public GameplayScreen Controls {
		get {
			return gameplayScreen;
		}
	}
	
	public GameObject Truck {
		get {
			if (truck == null) {}
			return truck;
		}
	}
	
	public AttachableTrailer Trailer {
		get {
			return currentTrailer;
		}
	}
	
	public TrailerController TrailerController {
		get {
			return trailerController;
		}
	}

	public CompanyArea CurrentCompanyArea {
		get {
			return currentCompanyArea;
		}
	}
	#endregion Getters
	
	public void RegisterGameplayScreen(GameplayScreen gameplayScreen) {
		this.gameplayScreen = gameplayScreen;
	}
	
	public void RegisterTruck(GameObject truck) {
		Debug.Log("Register Truck: " + truck.name);

		this.truck = truck;
		
		// The truck must carry a TrailerController, because its events are subscribed right away
		// and its attachedTrailer is read below.
		this.trailerController = truck.GetComponent<TrailerController>();
		
		this.trailerController.OnAttachTrailer += HandleAttachTrailer;
		this.trailerController.OnDetachTrailer += HandleDetachTrailer;
		
		// gameplayScreen has to be registered already, or this call fails.
		gameplayScreen.Setup();
		
		// The truck may already be carrying a trailer, for example after a reload. That trailer is
		// adopted as the current one without raising the attach handler, so no job transition
		// happens here.
		if(trailerController.attachedTrailer != null) {
			currentTrailer = trailerController.attachedTrailer;
			Camera.main.GetComponent<CameraController>().RecalcOffsets();
		}
		
		// false marks a fresh entry rather than a return from a menu. Time resumes at once, and a
		// tutorial-complete player with a job gets the job reminder.
		ResumeGame(false);
	}
	
	public void RegisterTrailer(AttachableTrailer trailer) {
		Debug.Log("Register Trailer: " + trailer.gameObject.name);
		
		// Attach possibility is reported per trailer. The handlers only toggle the detach/attach
		// button and the tutorial hint.
		trailer.OnCanAttachTrailer += HandleCanAttachTrailer;
		trailer.OnCanNotAttachTrailer += HandleCanNotAttachTrailer;
		
		trailers.Add(trailer);
	}

	public void UnRegisterTrailer(AttachableTrailer trailer) {
		Debug.Log("Remove Trailer: " + trailer.gameObject.name);
		
		// Equality-based lookup. A trailer that never registered, or is removed twice, is only
		// logged, using its cargo name.
		if(trailers.Exists(x=> x.Equals(trailer))) {
			trailers.Remove(trailer);
		}
		else {
			Debug.LogError("Cant remove trailer with Job " + trailer.jobData.cargo.Name);
		}
	}

	public void RegisterCompanyArea(CompanyArea companyArea) {
		Debug.Log("Register Company Area: " + CityData.Get(companyArea.cityID).name);

		companyArea.OnTruckEnter += HandleTruckEnterCity;
		companyArea.OnTruckLeave += HandleTruckLeaveCity;

		companyArea.OnCargoEnterZone += HandleCargoEnterZone;
		companyArea.OnCargoLeaveZone += HandleCargoLeaveZone;

		companyAreas.Add(companyArea);

		// Every new area triggers a refresh. The job trailer can only spawn once its start city's
		// area has registered, so spawning happens when that area arrives.
		UpdateTrailerSpawning();
		UpdatePositionMarkers();
	}

	public void UnRegisterCompanyArea(CompanyArea companyArea) {
		Debug.Log("Remove Company Area: " + CityData.Get(companyArea.cityID).name);
		
		if(companyAreas.Exists(x=> x.Equals(companyArea))) {
			companyAreas.Remove(companyArea);
		}
		else {
			Debug.LogError("Cant remove CompanyArea " + CityData.Get(companyArea.cityID).name + " from registered companyAreas!");
		}
	}
	
	private void HandleCanAttachTrailer(AttachableTrailer trailer) {
		if(gameplayScreen != null) {
			gameplayScreen.ShowDetachButton(trailer);
			
			// The attach hint shows only during the tutorial, and only while the notification list
			// does not yet hold ATTACH_TRAILER.
			if(DataManager.Instance.playerData.tutorialState != PlayerData.TutorialState.COMPLETE &&
			   !NotificationsDrivingmode.tutorialNotifications.Contains(NotificationsDrivingmode.TutorialNotifications.ATTACH_TRAILER)) {
				NotificationsDrivingmode.TutorialAttachNotification();
			}
		}
	}
	
	private void HandleCanNotAttachTrailer(AttachableTrailer trailer) {
		if(gameplayScreen != null) {
			gameplayScreen.HideDetachButton();
		}
	}
	
	private void HandleAttachTrailer(AttachableTrailer trailer) {
		// Camera offsets are recalculated because the vehicle's length changes with the trailer.
		currentTrailer = trailer;
		Camera.main.GetComponent<CameraController>().RecalcOffsets();

		JobData jobData = DataManager.Instance.playerData.currentJob;

		// Delivery starts only when the truck is in the current job's start city and the job is
		// still ACCEPTED. Attaching anywhere else changes only the current trailer and the camera.
		if(jobData != null && currentCompanyArea != null && jobData.startCity.ID == currentCompanyArea.cityID && 
		   jobData.jobState == JobData.JobState.ACCEPTED) {
			
			jobData.StartDelivering(true);

			// After StartDelivering, the job is expected to be STARTED. The navigation target then
			// moves to the destination node, and the marker moves from the start area to the
			// destination area.
			UpdateNavigationSystem();
			UpdatePositionMarkers();

			if(DataManager.Instance.playerData.tutorialState != PlayerData.TutorialState.COMPLETE) {
				NotificationsDrivingmode.TutorialNaviNotification();
			} else {
				NotificationsDrivingmode.JobDestinationNotification();
			}
		}
		
		if(OnAttachTrailer != null) {
			OnAttachTrailer();
		}
	}
	
	private void HandleDetachTrailer(AttachableTrailer trailer) {
		// A detach of a trailer other than the current one only logs a warning, but the rest of
		// the handler still runs.
		if(currentTrailer.Equals(trailer)) {
			currentTrailer = null;
		}
		else {
			Debug.LogWarning("Tried to detach a trailer which is not attached!");
		}
		
		Camera.main.GetComponent<CameraController>().RecalcOffsets();

		JobData jobData = DataManager.Instance.playerData.currentJob;

		// Detaching a trailer that does not belong to the current job just raises the event and
		// skips all job handling.
		if(!trailer.jobData.Equals(jobData)) {
			if(OnDetachTrailer != null) {
				OnDetachTrailer();
			}
			return;
		}

		// complete job
		if(jobData != null && currentCompanyArea != null && jobData.destinationCity.ID == currentCompanyArea.cityID && 
		   jobData.jobState == JobData.JobState.STARTED && currentGameState != GameState.TUTORIAL_DETACH) {

			// Read before CompleteJob so the experience before the award is kept in
			// oldExperienceValue.
			oldExperienceValue = DataManager.Instance.playerData.experience;

			jobData.CompleteJob(60f, true);
			
			UpdateNavigationSystem();
			UpdatePositionMarkers();
		}

		if(currentGameState == GameState.TUTORIAL_DETACH) {
			NotificationsDrivingmode.TutorialSuccessNotification();
		} else if(jobData.jobState == JobData.JobState.COMPLETED) {
			NotificationsDrivingmode.JobCompleteNotification();
		}

		if(OnDetachTrailer != null) {
			OnDetachTrailer();
		}
	}

	private void HandleTruckEnterCity(CompanyArea companyArea) {
		currentCompanyArea = companyArea;
		
		CityData cityData = CityData.Get(companyArea.cityID);
		DataManager.Instance.playerData.currentCity = cityData;
		// Being inside a company area counts as being in the garage until HandleTruckLeaveCity
		// clears it.
		DataManager.Instance.playerData.isInGarage = true;

		// Cities unlock by visiting only after the tutorial. The game is saved right away so the
		// unlock persists.
		if(!cityData.unlocked && PlayerData.CompletedTutorial) {
			cityData.unlocked = true;
			DataManager.Instance.achievements.CheckCity();
			DataManager.Instance.SaveCurrentGame(false);
			NotificationsDrivingmode.UnlockedCityNotification(cityData.Name);
		}

		// show starting marker
		JobData jobData = DataManager.Instance.playerData.currentJob;
		// show destination marker
		if(jobData != null) {
			// Arriving at the start city of an ACCEPTED job shows the cargo pickup marker there.
			if(jobData.startCity.ID == companyArea.cityID && jobData.jobState == JobData.JobState.ACCEPTED) {
				companyArea.cargoPositionMarker.Show();
			}
			if(jobData.destinationCity.ID == companyArea.cityID && jobData.jobState == JobData.JobState.STARTED && currentGameState == GameState.TUTORIAL_NAVI) {
				NotificationsDrivingmode.TutorialCompanyAreaNotification();
			}
		}

		// GPS conditions are rechecked with the truck's new location. The leave handler does the
		// same.
		gameplayScreen.CheckGPSConditions(false);
	}

	private void HandleTruckLeaveCity(CompanyArea companyArea) {
		currentCompanyArea = null;
		DataManager.Instance.playerData.isInGarage = false;
		DataManager.Instance.playerData.currentCity = null;

		JobData jobData = DataManager.Instance.playerData.currentJob;

		// Tutorial hint for leaving the start city without a trailer. It is shown only while
		// FORGOTTRAILER is not yet in the shown-notification list.
		if(DataManager.Instance.playerData.tutorialState != PlayerData.TutorialState.COMPLETE && jobData != null &&
		   CityData.Get(companyArea.cityID).Equals(jobData.startCity) && TrailerController.attachedTrailer == null &&
		   !NotificationsDrivingmode.tutorialNotifications.Contains(NotificationsDrivingmode.TutorialNotifications.FORGOTTRAILER)) {
			NotificationsDrivingmode.ForgotTrailerNotification();
		}

		// Once the job is past ACCEPTED, leaving a city during the tutorial shows the
		// accident-meter hint, again gated by the notification list.
		if(DataManager.Instance.playerData.tutorialState != PlayerData.TutorialState.COMPLETE && jobData != null && jobData.jobState != JobData.JobState.ACCEPTED &&
		   !NotificationsDrivingmode.tutorialNotifications.Contains(NotificationsDrivingmode.TutorialNotifications.ACCIDENTMETER)) {
			NotificationsDrivingmode.TutorialAccidentMeterNotification();
		}

		gameplayScreen.CheckGPSConditions(false);
	}

	private void HandleCargoEnterZone(CompanyArea companyArea) {
		JobData jobData = DataManager.Instance.playerData.currentJob;
		if(jobData != null)
			Debug.Log(jobData.destinationCity.ID + "  " + companyArea.cityID + "  " + jobData.jobState);
		// The detach button appears only in the destination city's cargo zone while the job is
		// STARTED. It passes the current trailer, which may be null.
		if(jobData!= null && jobData.destinationCity.ID == companyArea.cityID && jobData.jobState == JobData.JobState.STARTED) {
			gameplayScreen.ShowDetachButton(Trailer);
			// A player without a headquarter also gets the tutorial detach hint.
			if(DataManager.Instance.playerData.headquarter == null) {
				NotificationsDrivingmode.TutorialDetachNotification();
			}
		}
	}

	private void HandleCargoLeaveZone(CompanyArea companyArea) {
		gameplayScreen.detachTrailerButton.gameObject.SetActive(false);
	}

	private void UpdateTrailerSpawning() {
		JobData jobData = DataManager.Instance.playerData.currentJob;

		// destroy outdated trailers
		AttachableTrailer[] trailersCopy = new AttachableTrailer[trailers.Count];
		trailers.CopyTo(trailersCopy);
		foreach(AttachableTrailer trailerToDestroy in trailersCopy) {
			// A trailer is removed when there is no job or when it belongs to another job. For
			// example, with job J current, trailers for J survive and all others are destroyed.
			if(jobData == null || !trailerToDestroy.jobData.Equals(jobData)) {
				// An attached outdated trailer is detached first, so the controller does not keep
				// a reference to a destroyed object.
				if(trailerController != null && trailerController.attachedTrailer != null && trailerController.attachedTrailer.Equals(trailerToDestroy)) {
					trailerController.DetachTrailer();
				}
				
				GameObject.DestroyImmediate(trailerToDestroy.gameObject);
			}
		}
		trailersCopy = null;

		// A new trailer spawns only when none for the job survived, the start city's area is
		// registered, and the job is still ACCEPTED. A STARTED job whose trailer is missing gets
		// no respawn.
		if(jobData != null && !trailers.Exists(x=> x.jobData.Equals(jobData))) {
			CompanyArea startArea = companyAreas.Find(x=> x.cityID == jobData.startCity.ID);
			if(startArea != null) {
				// A truck parked in the cargo zone is moved out before the trailer spawns there.
				if(startArea.truckIsInCargoZone) {
					startArea.ResetTruckPos();
				}
				if(jobData.jobState == JobData.JobState.ACCEPTED) {
					// SpawnTrailer is an area coroutine, but this component runs it, so it lives
					// as long as the GameManager does.
					StartCoroutine(startArea.SpawnTrailer(jobData));
					Debug.LogWarning("Trailer spawned");
				}
			}
		}
	}

	private void UpdateNavigationSystem() {
		gameplayScreen.UpdateNavi();
		
		if(DataManager.Instance.playerData.currentJob != null) {
			// The navigation target depends on the job state: the start city's node while
			// ACCEPTED, the destination node while STARTED. Any other state leaves the target
			// unchanged.
			if(DataManager.Instance.playerData.currentJob.jobState == JobData.JobState.ACCEPTED) {
				truck.GetComponent<PlayerTruck>().SetTarget(DataManager.Instance.playerData.currentJob.startCity.nodeID);
			} else if(DataManager.Instance.playerData.currentJob.jobState == JobData.JobState.STARTED) {
				truck.GetComponent<PlayerTruck>().SetTarget(DataManager.Instance.playerData.currentJob.destinationCity.nodeID);
			}
		}	
	}

	private void UpdatePositionMarkers() {
		JobData jobData = DataManager.Instance.playerData.currentJob;
		foreach(CompanyArea companyArea in companyAreas) {
			// Marker rule: an area's marker shows when it is the start city of an ACCEPTED job or
			// the destination of a STARTED job. Every other area, and every area when there is no
			// job, is hidden.
			if(jobData != null && ((CityData.Get(companyArea.cityID) == jobData.startCity &&
			   jobData.jobState == JobData.JobState.ACCEPTED) ||(CityData.Get(companyArea.cityID) == jobData.destinationCity 
			   && jobData.jobState == JobData.JobState.STARTED))) {
				companyArea.cargoPositionMarker.Show();
			}
			else {
				companyArea.cargoPositionMarker.Hide();
			}
		}
	}

	public void InitGame() {
		// The start money is added on every InitGame call that finds the tutorial state TUTORIAL.
		if(DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.TUTORIAL) {
			currentGameState = GameState.TUTORIAL_INTRO;
			PlayerData.AddMoney(Props.GD_PLAYER_STARTMONEY, PlayerData.EARN_TYPE.NULL, PlayerData.WeeklyBillTransaction.UNDEFINED);
		}

		if(LoadingManager.Instance.drivingmodeMenu != null) {
			LoadingManager.Instance.drivingmodeMenu.OpenMenu(MenuManager.MenuState.LOADING_SCREEN, true);
		}

		// Started by name so that StopCoroutine("SaveGameInterval") in OnDestroy can stop it.
		// Unity stops coroutines by string only when they were started by string.
		StartCoroutine("SaveGameInterval");
	}

	public void FreezeGameplay() {
		Debug.LogWarning("FreezeGameplay");
		CustomTime.Instance.SetTimeScale(0f, 1f, false);
	}
	
	public void ContinueGameplay() {
		Debug.LogWarning("ContinueGameplay");
		CustomTime.Instance.SetTimeScale(1f, 2f, false);
	}

	public void destroyCarsAroundPlayer() {
		AIManager.Inst.DestroyAllCars();
	}

	public void CompleteTutorial() {

		// The current job is closed as a tutorial job and removed before the state moves to
		// HEADQUARTER.
		PlayerData.AddExperience(Props.GD_PLAYER_TUTORIAL_XP);
		Debug.Log("Given EXP: " + Props.GD_PLAYER_TUTORIAL_XP + "  | Total EXP: " + DataManager.Instance.playerData.experience);
		if(DataManager.Instance.playerData.currentJob != null) {
			DataManager.Instance.playerData.currentJob.CompleteTutorialJob();
			DataManager.Instance.playerData.currentJob.RemoveJob();
		}

		DataManager.Instance.playerData.tutorialState = PlayerData.TutorialState.HEADQUARTER;

		StoreTruckPositionAndRotation();
		
		// A save runs only if PlayerData.CompletedTutorial holds under the state just set.
		// backUpTick 0 then makes the next interval pass back up the save.
		if(PlayerData.CompletedTutorial) {
			SaveGame();
			backUpTick = 0;
		}
		
		LoadingManager.Instance.ExitDrivingMode();
	}
	
	public void CheatCompleteJob() {
		FreezeGameplay();
		JobData jobData = DataManager.Instance.playerData.currentJob;

		// jobData is used without a null check here, unlike TeleportToDestination. The job is
		// completed the tutorial way or the normal way depending on progress.
		if(PlayerData.CompletedTutorial) {
			jobData.CompleteJobCheat();
		} else {
			jobData.CompleteTutorialJob();
		}
		
		// Flags the next driving-mode entry as a reload, so the truck appears at the stored
		// destination position.
		LoadingManager.Instance.reloadDrivingMode = true;
		
		// City positions are 2D. x maps to world x and y to world z, with height 0. The yaw is
		// kept from the truck.
		DataManager.Instance.playerData.truckPosition = new Vector3(jobData.destinationCity.position.x, 0, jobData.destinationCity.position.y);
		DataManager.Instance.playerData.truckRotation = truck.transform.rotation.eulerAngles.y;
		
		DataManager.Instance.playerData.currentCity = jobData.destinationCity;
		
		jobData.destinationCity.unlocked = true;
		
		DataManager.Instance.SaveCurrentGame(false);
		
		LevelOfDetailManager.Instance.gameObject.SetActive(false);
		LoadingManager.Instance.PauseDrivingMode();
	}

	public void TeleportToDestination() {
		ResetTruckVelocity();
		
		PlayerData playerData = DataManager.Instance.playerData;
		
		LoadingManager.Instance.reloadDrivingMode = true;

		JobData jobData = DataManager.Instance.playerData.currentJob;

		// With no job, only the velocity reset and the reload flag take effect. For ACCEPTED the
		// truck goes to the start city, for STARTED to the destination. The destination unlocks in
		// both cases.
		if(jobData != null) {
			if(jobData.jobState == JobData.JobState.ACCEPTED) {
				playerData.truckPosition = new Vector3(jobData.startCity.position.x, 0, jobData.startCity.position.y);
				playerData.truckRotation = truck.transform.rotation.eulerAngles.y;
				playerData.currentCity = jobData.startCity;
			} else if(jobData.jobState == JobData.JobState.STARTED) {
				playerData.truckPosition = new Vector3(jobData.destinationCity.position.x, 0, jobData.destinationCity.position.y);
				playerData.truckRotation = truck.transform.rotation.eulerAngles.y;
				playerData.currentCity = jobData.destinationCity;
			}
			
			jobData.destinationCity.unlocked = true;
			
			DataManager.Instance.SaveCurrentGame(false);
			
			LoadingManager.Instance.LoadDrivingMode();
		}
	}

	public void RestartTitleMenu() {
		Application.LoadLevel("TitleMenu");
		// Goes back to the title scene and shows an Android dialog reporting a corrupted save.
		AndroidMessage.Create("We are sorry!", "This save game is corrupted.");
		Debug.LogError("Save/Backup game corrupted!!");
	}

	public void PauseGame() {
		Debug.LogWarning("PauseGame");
		// Gameplay stops first, then the truck pose is stored and, after the tutorial, saved
		// before driving mode pauses.
		CustomTime.Instance.SetTimeScale(0f);
		
		StoreTruckPositionAndRotation();
		
		if(PlayerData.CompletedTutorial) {
			SaveGame();
		}

		LoadingManager.Instance.PauseDrivingMode();
	}
	
	/// <summary>
	/// Restores menus, traffic and level of detail, then rebuilds trailers, navigation and markers
	/// from the current job, in that order, so navigation and markers see the spawn result.
	/// </summary>
	public void ResumeGame(bool returnedFromMenu = true) {
		Debug.LogWarning("ResumeGame");
		
		LoadingManager.Instance.drivingmodeMenu.OpenMenu(MenuManager.MenuState.DRIVING_MODE, true);
		LoadingManager.Instance.drivingmodeMenu.OpenSubMenu(MenuManager.MenuState.BLACKBLEND_SCREEN, MenuManager.MenuState.DEFAULT);
		
		HandleAIManager();
		LevelOfDetailManager.Instance.gameObject.SetActive(true);
		LevelOfDetailManager.Instance.SetQualityLevelFromSettings();

		UpdateTrailerSpawning();
		UpdateNavigationSystem();
		UpdatePositionMarkers();

		// Tutorial players always get the tutorial reminder. Others get the job reminder only on a
		// fresh entry that has a job.
		if(!PlayerData.CompletedTutorial) {
			NotificationsDrivingmode.ResumeTutorial();
		} else if(!returnedFromMenu && DataManager.Instance.playerData.currentJob != null) {
			NotificationsDrivingmode.ResumeJob();
		}
		
		// Coming back from a menu uses SetTimeScale's three-argument form, while a fresh entry
		// sets the scale to 1 directly.
		if(returnedFromMenu) {
			CustomTime.Instance.SetTimeScale(1f, 5f, true);
		} else {
			CustomTime.Instance.SetTimeScale(1f);
		}
	}
	
	public void SaveGame() {
		// Skipped while another save is running or before the tutorial is done. A skipped call
		// does not reset saveTick.
		if(!DataManager.saveOngoing && PlayerData.CompletedTutorial) {

			StoreTruckPositionAndRotation();
			
			DataManager.Instance.SaveCurrentGame(false);
			
			saveTick = 8;
		}
	}
	
	public void StoreTruckPositionAndRotation() {
		if(truck != null){
			// Only the yaw of the rotation is stored, along with the road position from
			// PlayerTruck.
			DataManager.Instance.playerData.truckPosition = truck.transform.position;
			DataManager.Instance.playerData.truckRoadPos = truck.GetComponent<PlayerTruck>().GetTruckPos();
			DataManager.Instance.playerData.truckRotation = truck.transform.rotation.eulerAngles.y;
		}
	}

	public void ResetTruckVelocity() {
		if(truck != null) {
			// Both the rigidbody and the drivetrain must exist. Otherwise nothing is reset.
			Rigidbody rigidbody = truck.rigidbody;
			Drivetrain drivetrain = truck.GetComponent<Drivetrain>();
			if(drivetrain != null && rigidbody != null){
				rigidbody.velocity = Vector3.zero;
				drivetrain.velo = 0f;
			}
		}
	}

	private void HandleAIManager() {
		if(AIManager.Inst != null) {
			// Traffic follows graphic quality: High and Medium enable the AI manager with their
			// densities, and Low disables it.
			switch (DataManager.Instance.settings.graphicQuality) {
			
			case SettingData.GraphicQuality.High:
				if(!AIManager.Inst.gameObject.activeSelf) {
					AIManager.Inst.gameObject.SetActive(true);
				}
				AIManager.Inst.TrafficDensity = AIManager.Inst.highTrafficDensity;
				break;
				
			case SettingData.GraphicQuality.Medium:
				if(!AIManager.Inst.gameObject.activeSelf) {
					AIManager.Inst.gameObject.SetActive(true);
				}
				AIManager.Inst.TrafficDensity = AIManager.Inst.mediumTrafficDensity;
				break;
				
			case SettingData.GraphicQuality.Low:
				if(AIManager.Inst.gameObject.activeSelf) {
					AIManager.Inst.gameObject.SetActive(false);
				}
				break;

			default:
				Debug.LogError("Error in GameManager: Selected Graphic Quality invalid!");
				break;
				
			}
		} else {
			Debug.LogError("Error in GameManager: Cannot Handle AIManager!");
		}
	}
	
	IEnumerator SaveGameInterval() {
		while(true){
			// Both counters are decremented before the first wait, so the first pass runs as soon
			// as the coroutine starts. WaitForSeconds counts scaled game time.
			saveTick--;
			backUpTick--;
			if (saveTick <= 0) {
				Debug.Log("Interval save triggered");
				SaveGame();
				saveTick = 8;
			}
			if(backUpTick <= 0) {
				Debug.Log("Interval backup triggered");
				DataManager.Instance.BackUpSaveGame();
				backUpTick = 5;
			}
			yield return new WaitForSeconds(saveTickInterval);
		}
	}
	
	void Update() {
		// Holding D zeroes the truck's speed every frame.
		if(Input.GetKey (KeyCode.D)) {
			ResetTruckVelocity();
		}
		// Android back in the TUTORIAL_COMPLETED state finishes the tutorial and leaves driving
		// mode.
		if(MenuBase.IsAndroidBackButtonPressed() && currentGameState == GameState.TUTORIAL_COMPLETED)
		{
			CompleteTutorial();
		}
	}

	void OnDestroy() {
		StopCoroutine("SaveGameInterval");
	}

}
