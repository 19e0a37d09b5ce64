using UnityEngine;
using Xunit;

// Driving mode: jobs J23-J27 through the DrivingMode scene's objects, fed with what the physics would give.
public class DrivingTests
{
	// A job of the given state, cities and furniture cargo, as the player's current job.
	static JobData TakeJob(int from, int to, JobData.JobState state)
	{
		JobData job = new JobData(CityData.Get(from), CityData.Get(to), CargoData.Get(1), 25f, 0.5f, 1, state);
		DataManager.Instance.playerData.currentJob = job;
		return job;
	}

	static DrivingScene Drive(int city = 0)
	{
		TestGame.Reset();
		TestGame.Start();
		DrivingScene.Profile(city);
		DataManager.Instance.settings.steeringType = SettingData.SteeringType.Buttons;
		return new DrivingScene(city).Run();
	}

	// J23: the selected truck stands on the ground at its garage's marker, the HUD shows its speed, gear and the
	// player's money, and the pedal and steering buttons reach the truck's controller.
	[Fact]
	public void StartDrivingPlacesTheTruckAndTheHudFollowsIt()
	{
		DrivingScene d = Drive();
		Transform marker = CompanyArea.Get(0).truckMarker;
		Assert.Equal("PlayerTruck_truck_f8", d.Truck.name);
		Assert.Equal(new Vector3(marker.position.x, 0.5f, marker.position.z), d.Truck.transform.position);

		Drivetrain drivetrain = d.Truck.GetComponent<Drivetrain>();
		drivetrain.velo = 20f;
		drivetrain.gear = 3;
		TestGame.Frames(30);
		Assert.Equal("72 km/h", d.Hud.speedmeter.tk2dtextMesh.text);
		Assert.Equal("2", d.Gear.text);
		Assert.Equal("10000", d.Hud.statusInfo.GetComponent<StatusInfo>().money.text);

		MobileCarController car = d.Truck.GetComponent<MobileCarController>();
		d.Hud.buttonThrottle.SimulateDown();
		d.Hud.buttonSteerLeft.SimulateDown();
		TestGame.Frames(5);
		Assert.Equal(1f, car.throttle);
		Assert.True(car.steering < 0f);
		drivetrain.velo = 125f / 3.6f;
		TestGame.Frames(2);
		Assert.Equal(0.5f, car.throttle);
		d.Hud.buttonThrottle.SimulateUp();
		d.Hud.buttonSteerLeft.SimulateUp();
		d.Hud.buttonBrake.SimulateDown();
		TestGame.Frames(60);
		Assert.Equal(0f, car.throttle);
		Assert.Equal(1f, car.brake);
		Assert.Equal(0f, car.steering);
	}

	// J23: a profile saved while looking in a mirror starts in the cockpit, and the camera button steps on from there.
	[Fact]
	public void CameraButtonCyclesOnFromAMirrorView()
	{
		TestGame.Reset();
		TestGame.Start();
		DrivingScene.Profile().lastCamMode = (int)CameraController.CameraType.BACKMIRROR;
		DrivingScene d = new DrivingScene(0).Run();
		Assert.Equal((int)CameraController.CameraType.COCKPIT, DataManager.Instance.playerData.lastCamMode);
		TestGame.Click(d.Hud.cameraButton);
		Assert.Equal("3/3", d.Hud.cameraButton.GetComponentInChildren<tk2dTextMesh>().text);
		Assert.Equal((int)CameraController.CameraType.ORBIT, DataManager.Instance.playerData.lastCamMode);
	}

	// J23: a saved profile outside a garage starts where the truck was left.
	[Fact]
	public void TruckStartsAtItsSavedPositionOutsideAGarage()
	{
		TestGame.Reset();
		TestGame.Start();
		PlayerData p = DrivingScene.Profile();
		p.isInGarage = false;
		p.truckPosition = new Vector3(2100, 0, 2325);
		DrivingScene d = new DrivingScene(0).Run();
		Assert.Equal(new Vector3(2100, 0.5f, 2325), d.Truck.transform.position);
	}

	// J23: cruise control pulls up to the chosen speed, leaves a dead zone above it, brakes beyond that, and a pedal
	// switches it off.
	[Fact]
	public void CruiseControlHoldsTheChosenSpeed()
	{
		DrivingScene d = Drive();
		Tempomat tempomat = d.Hud.tempomat;
		MobileCarController car = d.Truck.GetComponent<MobileCarController>();
		Drivetrain drivetrain = d.Truck.GetComponent<Drivetrain>();
		TestGame.Click(tempomat.showButton);
		TestGame.Click(tempomat.tempoButtons[2].button);
		Assert.Equal("80", tempomat.tempoButtons[2].text.text);

		drivetrain.velo = 77f / 3.6f;
		TestGame.Frames(2);
		Assert.Equal(0.6f, car.throttle, 3);
		drivetrain.velo = 84f / 3.6f;
		TestGame.Frames(2);
		Assert.Equal(0f, car.throttle + car.brake);
		drivetrain.velo = 92f / 3.6f;
		TestGame.Frames(2);
		Assert.Equal(1f, car.brake);

		d.Hud.buttonBrake.SimulateDown();
		TestGame.Frames(2);
		Assert.False(tempomat.isEnabled);
		Assert.True(tempomat.showButton.gameObject.activeSelf);
	}

	// J24: the tutorial leads from the greeting through the views, the choice of steering (kept in settings.cfg),
	// the pedals, hitching, the GPS, the accident meter and a free reset to dropping the trailer at the company
	// area; then the tutorial's experience is booked and the map opens for choosing the headquarters.
	[Fact]
	public void TutorialStepsFollowEachOther()
	{
		TestGame.Reset();
		TestGame.Start();
		PlayerData.StartTutorial();
		DrivingScene d = new DrivingScene(0, 2).Run();
		MenuManagerIngame menus = d.Menus;
		IconPopUpMenu icon = menus.iconPopUp;
		Assert.Equal("Welcome, Player! Here is 15,000 $ to start your company.", ((IntroductionPopupMenu)menus.introductionPopup).textMesh.text);
		TestGame.Click(menus.introductionPopup.closeButton);
		Assert.Equal("Choose the view you like.", icon.messageText.text);
		TestGame.Click(icon.closeButton);
		Assert.Equal("Tap the camera button to change the view.", icon.messageText.text);
		TestGame.Click(icon.closeButton);
		Assert.Equal(MenuManager.MenuState.DM_CONTROLMETHOD, menus.state);
		MenuControlMethod control = menus.controlPopup;
		TestGame.Click(control.buttonConfirm.uiitem);
		Assert.Equal(MenuManager.MenuState.DM_CONTROLMETHOD, menus.state);
		TestGame.Click(control.buttonSlider);
		TestGame.Click(control.buttonConfirm.uiitem);
		Assert.Contains("\"steeringType\":1", System.IO.File.ReadAllText(TestGame.SettingsFile));
		Assert.True(d.Hud.steeringSlider.gameObject.activeSelf);
		Assert.Equal("Drive to the trailer and pick it up.", icon.messageText.text);
		TestGame.Click(icon.closeButton);

		GameObject truck = d.Truck;
		AttachableTrailer trailer = Object.FindObjectOfType<AttachableTrailer>();
		CompanyArea.Get(0).SendMessage("OnTriggerEnter", truck.collider);
		truck.transform.Find("Hitch").SendMessage("OnTriggerEnter", trailer.supportCollider);
		Assert.Equal("Tap the button to attach the trailer.", icon.messageText.text);
		TestGame.Click(icon.closeButton);
		TestGame.Click(d.Hud.detachTrailerButton);
		Assert.Equal("Follow the arrows of the GPS.", icon.messageText.text);
		TestGame.Click(icon.closeButton);
		CompanyArea.Get(0).SendMessage("OnTriggerExit", truck.collider);
		Assert.Equal("Every crash damages the cargo and costs money.", icon.messageText.text);
		TestGame.Click(icon.closeButton);
		Assert.Equal("Tap reset to put the truck back on the road.", icon.messageText.text);
		TestGame.Click(icon.closeButton);
		TestGame.Click(d.Hud.buttonReset);
		Assert.Equal("Put your truck back on the road for free?", menus.genericPopup.messageText.text);
		TestGame.Click(menus.genericPopup.buttonLeft);
		Assert.Equal(Props.GD_PLAYER_STARTMONEY, DataManager.Instance.playerData.money);

		truck.transform.position = new Vector3(7200, 1, 2100);
		CompanyArea.Get(2).SendMessage("OnTriggerEnter", truck.collider);
		Assert.Equal("Drive into the company area to drop the trailer.", menus.genericPopup.messageText.text);
		TestGame.Click(menus.genericPopup.buttonCenter);
		CompanyArea.Get(2).transform.Find("CargoZone").SendMessage("OnTriggerEnter", trailer.cargoCollider);
		Assert.Equal("Stop and tap the button to detach the trailer.", icon.messageText.text);
		TestGame.Click(icon.closeButton);
		TestGame.Click(d.Hud.detachTrailerButton);
		Assert.Equal("Tutorial done! You got 400 XP.", menus.genericPopup.messageText.text);
		TestGame.Click(menus.genericPopup.buttonCenter);
		TestGame.Frames(3);

		PlayerData p = DataManager.Instance.playerData;
		Assert.Equal(PlayerData.TutorialState.HEADQUARTER, p.tutorialState);
		Assert.Null(p.currentJob);
		Assert.Equal(2, p.level);
		Assert.Equal("StreetmapViewer", Application.loadedLevelName);
	}

	// J24: coming back to driving mode, the tutorial goes on at the first step not yet seen.
	[Fact]
	public void TutorialResumesAtTheFirstStepNotSeen()
	{
		TestGame.Reset();
		TestGame.Start();
		PlayerData.StartTutorial();
		NotificationsDrivingmode.tutorialNotifications.AddRange(new[] { NotificationsDrivingmode.TutorialNotifications.INTRO,
			NotificationsDrivingmode.TutorialNotifications.COCKPIT, NotificationsDrivingmode.TutorialNotifications.CAMERA });
		DrivingScene d = new DrivingScene(0).Run();
		Assert.Equal(MenuManager.MenuState.DM_CONTROLMETHOD, d.Menus.state);
	}

	// J25: hitching the trailer in the start city's company area starts the job and the GPS leads along the road
	// network; unhitching in the destination's cargo zone books salary, time bonus and experience (a level up here),
	// unlocks the city, and going on leads to the map with the completed job saved for its summary.
	[Fact]
	public void JobDrivenByThePlayerIsPaidAndLeadsToTheMap()
	{
		TestGame.Reset();
		TestGame.Start();
		PlayerData p = DrivingScene.Profile();
		p.experience = Props.GD_LEVELUP_XP[0] - 10;
		JobData job = TakeJob(0, 2, JobData.JobState.ACCEPTED);
		DrivingScene d = new DrivingScene(0, 2).Run();
		PopupGenericMenu popup = d.Menus.genericPopup;
		Assert.Equal("Get the trailer in Frankfurt.", popup.messageText.text);
		TestGame.Click(popup.buttonCenter);

		GameObject truck = d.Truck;
		AttachableTrailer trailer = Object.FindObjectOfType<AttachableTrailer>();
		Assert.Equal(job, trailer.jobData);
		CompanyArea.Get(0).SendMessage("OnTriggerEnter", truck.collider);
		truck.transform.Find("Hitch").SendMessage("OnTriggerEnter", trailer.supportCollider);
		TestGame.Click(d.Hud.detachTrailerButton);
		Assert.Equal(JobData.JobState.STARTED, job.jobState);
		Assert.Equal("Deliver the trailer to Riverton.", popup.messageText.text);
		TestGame.Click(popup.buttonCenter);

		CompanyArea.Get(0).SendMessage("OnTriggerExit", truck.collider);
		GPSController gps = d.Hud.gpsController;
		truck.transform.rotation = Quaternion.Euler(0, 233f, 0);
		TestGame.Frames(150);
		Assert.Equal(GPSController.GPSDirection.Back, gps.CurrentDirection);
		truck.transform.rotation = Quaternion.Euler(0, 53f, 0);
		truck.GetComponent<Drivetrain>().velo = 20f;
		TestGame.Frames(150);
		Assert.Equal(GPSController.GPSDirection.Forward, gps.CurrentDirection);
		Assert.InRange(float.Parse(gps.TextMesh.text.Split(' ')[0]), job.distance * 0.95f, job.distance * 1.05f);

		truck.GetComponent<Drivetrain>().velo = 0f;
		truck.transform.position = new Vector3(7200, 1, 2100);
		CompanyArea.Get(2).SendMessage("OnTriggerEnter", truck.collider);
		Assert.True(CityData.Get(2).unlocked);
		Assert.Equal("You unlocked Riverton.", popup.messageText.text);
		TestGame.Click(popup.buttonCenter);
		CompanyArea.Get(2).transform.Find("CargoZone").SendMessage("OnTriggerEnter", trailer.cargoCollider);
		int money = p.money;
		TestGame.Click(d.Hud.detachTrailerButton);

		Assert.Equal(JobData.JobState.COMPLETED, job.jobState);
		Assert.Equal(550, job.TimeBonus);
		Assert.Equal(money + job.JobResult, p.money);
		Assert.Equal(2, p.level);
		Assert.Equal(job.JobExperience - 10, p.experience);
		Assert.Equal("Job completed", popup.headlineLabel.text);
		TestGame.Click(popup.buttonCenter);
		TestGame.Frames(5);
		Assert.Equal(LoadingManager.LoadState.BOTH, LoadingManager.Instance.currentState);
		Assert.False(d.Scene.Root.activeSelf);
		Assert.Contains("\"jobState\":3", System.IO.File.ReadAllText(System.IO.Path.Combine(TestGame.DataPath, "savegame_1.save")));
	}

	// J25: a trailer standing across the truck is not offered for hitching, and a cargo zone of another city than
	// the destination does not offer to drop it. Dropped in the destination's cargo zone after the truck left the
	// company area, the job is neither completed nor shown as completed.
	[Fact]
	public void TheTrailerIsHitchedAndDroppedOnlyWhereTheJobSays()
	{
		TestGame.Reset();
		TestGame.Start();
		DrivingScene.Profile();
		JobData job = TakeJob(0, 2, JobData.JobState.ACCEPTED);
		DrivingScene d = new DrivingScene(0, 1, 2).Run();
		PopupGenericMenu popup = d.Menus.genericPopup;
		TestGame.Click(popup.buttonCenter);
		GameObject truck = d.Truck;
		GameObject button = d.Hud.detachTrailerButton.gameObject;
		AttachableTrailer trailer = Object.FindObjectOfType<AttachableTrailer>();
		CompanyArea.Get(0).SendMessage("OnTriggerEnter", truck.collider);
		trailer.transform.rotation = Quaternion.Euler(0, 90, 0);
		truck.transform.Find("Hitch").SendMessage("OnTriggerEnter", trailer.supportCollider);
		Assert.False(button.activeSelf);
		trailer.transform.rotation = Quaternion.identity;
		truck.transform.Find("Hitch").SendMessage("OnTriggerEnter", trailer.supportCollider);
		TestGame.Click(d.Hud.detachTrailerButton);
		TestGame.Click(popup.buttonCenter);
		Assert.Equal(JobData.JobState.STARTED, job.jobState);

		CompanyArea.Get(0).SendMessage("OnTriggerExit", truck.collider);
		truck.transform.position = new Vector3(1800, 1, 3900);
		CompanyArea.Get(1).SendMessage("OnTriggerEnter", truck.collider);
		TestGame.Click(popup.buttonCenter);
		CompanyArea.Get(1).transform.Find("CargoZone").SendMessage("OnTriggerEnter", trailer.cargoCollider);
		Assert.False(button.activeSelf);
		Assert.Equal(JobData.JobState.STARTED, job.jobState);

		CompanyArea.Get(1).SendMessage("OnTriggerExit", truck.collider);
		truck.transform.position = new Vector3(7200, 1, 2100);
		CompanyArea.Get(2).SendMessage("OnTriggerEnter", truck.collider);
		TestGame.Click(popup.buttonCenter);
		CompanyArea.Get(2).transform.Find("CargoZone").SendMessage("OnTriggerEnter", trailer.cargoCollider);
		CompanyArea.Get(2).SendMessage("OnTriggerExit", truck.collider);
		string shown = popup.headlineLabel.text;
		TestGame.Click(d.Hud.detachTrailerButton);
		Assert.Equal(JobData.JobState.STARTED, job.jobState);
		Assert.Equal(shown, popup.headlineLabel.text);
	}

	// Moves the truck along a lane of the road (positions the physics would give), step by step from t0 to t1.
	static void DriveAlong(GameObject truck, NTRoadInfo road, int lane, float t0, float t1)
	{
		for (int i = 0; i <= 10; i++)
		{
			float t = Mathf.Lerp(t0, t1, i / 10f);
			truck.transform.position = road.spline.Interp(t, EasingType.Linear, true, true) + road.GetLanePerpendicularOnRoad(lane, t);
			truck.transform.rotation = road.GetRotationIn(t, t1 > t0 ? 1 : -1);
			TestGame.Frames(1);
		}
	}

	// A traffic spot as the level holds it, on a lane of the road at t, facing the way given.
	static T Spot<T>(DrivingScene d, NTRoadInfo road, int lane, float t, float facing) where T : NTSpot
	{
		T spot = d.Scene.Get<T>();
		spot.transform.position = road.spline.Interp(t, EasingType.Linear, true, true) + road.GetLanePerpendicularOnRoad(lane, t);
		spot.transform.rotation = road.GetRotationIn(t, facing);
		return spot;
	}

	static void Crash(GameObject truck, float speed)
	{
		truck.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = Vector3.forward * speed, contacts = new[] { new ContactPoint { normal = Vector3.back } } });
	}

	// J26: passing a speed trap too fast, a red light, a crash, and a crash with cargo on board each take the fine
	// FineController names and show its message; the crash with cargo counts as one accident of the job.
	[Fact]
	public void FinesAreTakenAndShown()
	{
		DrivingScene d = Drive();
		GameObject truck = d.Truck;
		PlayerData p = DataManager.Instance.playerData;
		tk2dTextMesh message = d.Scene.Get<TextBackgroundResizer>().TextMesh;
		NTRoadInfo road = NTNodeDatabaseManager.Inst.RoadsFetched.Find(r => System.Array.Exists(r.Nodes, n => n.ID == 111));
		float dir = road.GetDirection(0) ? 1f : -1f;
		Spot<SpeedTrap>(d, road, 0, 0.5f + 0.04f * dir, -dir).speedLimit = 50;
		TrafficLight light = Spot<TrafficLight>(d, road, 0, 0.5f + 0.12f * dir, -dir);
		light.initialState = TrafficLight.TrafficLightStates.Red;
		light.timeToChangeRGY[0] = 60f;
		TestGame.Frames(2);
		truck.GetComponent<Drivetrain>().velo = 60f / 3.6f;

		DriveAlong(truck, road, 0, 0.5f - 0.01f * dir, 0.5f + 0.09f * dir);
		Assert.Equal(10000 - 300, p.money);
		Assert.Equal("Too fast: 300 $", message.text);
		TestGame.Frames(260);
		DriveAlong(truck, road, 0, 0.5f + 0.09f * dir, 0.5f + 0.15f * dir);
		Assert.Equal(10000 - 600, p.money);
		Assert.Equal("Red light: 300 $", message.text);
		TestGame.Frames(260);
		Crash(truck, 10f);
		Assert.Equal(10000 - 650, p.money);
		Assert.Equal("Crash: 50 $", message.text);
		TestGame.Frames(260);
		JobData job = TakeJob(0, 2, JobData.JobState.STARTED);
		Crash(truck, 10f);
		Assert.Equal(10000 - 650, p.money);
		Assert.Equal("Cargo damaged: 0 $", message.text);
		Assert.Equal(1, job.accidents);
	}

	// J26: at the speed limit, past a green light and in a light bump nothing is fined; the signs count as kept in
	// the job, which keeps its safe-driving bonus, and the bump as an accident.
	[Fact]
	public void NoFineWhileTheRulesAreKept()
	{
		DrivingScene d = Drive();
		GameObject truck = d.Truck;
		PlayerData p = DataManager.Instance.playerData;
		JobData job = TakeJob(0, 2, JobData.JobState.STARTED);
		int bonus = job.SecureDrivingBonus;
		NTRoadInfo road = NTNodeDatabaseManager.Inst.RoadsFetched.Find(r => System.Array.Exists(r.Nodes, n => n.ID == 111));
		float dir = road.GetDirection(0) ? 1f : -1f;
		Spot<SpeedTrap>(d, road, 0, 0.5f + 0.04f * dir, -dir).speedLimit = 50;
		Spot<TrafficLight>(d, road, 0, 0.5f + 0.12f * dir, -dir).initialState = TrafficLight.TrafficLightStates.Green;
		TestGame.Frames(2);
		truck.GetComponent<Drivetrain>().velo = 50f / 3.6f;
		DriveAlong(truck, road, 0, 0.5f - 0.01f * dir, 0.5f + 0.15f * dir);
		Crash(truck, 2.5f);

		Assert.Equal(10000, p.money);
		Assert.Equal(2, job.trafficRulesTotal);
		Assert.Equal(2, job.trafficRulesOk);
		Assert.Equal(1, job.accidents);
		Assert.Equal(bonus, job.SecureDrivingBonus);
	}

	// J27: the reset button offers a tow back to the street for the level's fee; the truck stands again on the lane
	// it last drove on.
	[Fact]
	public void ResetTowsTheTruckBackToTheRoadForAFee()
	{
		DrivingScene d = Drive();
		PlayerData p = DataManager.Instance.playerData;
		p.level = 2;
		GameObject truck = d.Truck;
		NTRoadInfo road = NTNodeDatabaseManager.Inst.RoadsFetched.Find(r => System.Array.Exists(r.Nodes, n => n.ID == 111));
		DriveAlong(truck, road, 0, 0.4f, 0.5f);
		truck.transform.position += new Vector3(30, -0.5f, 0);
		TestGame.Frames(2);
		PopupGenericMenu popup = d.Menus.genericPopup;
		TestGame.Click(d.Hud.buttonReset);
		Assert.Equal("Back to the street for 100 $ or to your headquarters? You have 10,000 $.", popup.messageText.text);
		TestGame.Click(popup.buttonLeft);

		Assert.Equal(10000 - 2 * Props.GD_FINE_RESET_POSITION, p.money);
		Vector3 lane = road.spline.Interp(0.5f, EasingType.Linear, true, true) + road.GetLanePerpendicularOnRoad(0, 0.5f);
		Assert.InRange(Vector3.Distance(lane, truck.transform.position), 0f, 1f);
	}

	// J27: without the trailer of the job, the reset offers a tow back to it, priced by the distance; the truck is
	// then loaded again in the start city's garage.
	[Fact]
	public void TowToTheTrailerIsPricedByDistanceAndReloadsAtTheCompany()
	{
		TestGame.Reset();
		TestGame.Start();
		PlayerData p = DrivingScene.Profile();
		TakeJob(0, 2, JobData.JobState.ACCEPTED);
		DrivingScene d = new DrivingScene(0).Run();
		PopupGenericMenu popup = d.Menus.genericPopup;
		TestGame.Click(popup.buttonCenter);
		d.Truck.transform.position = new Vector3(2400, 1, 2550);
		CompanyArea.Get(0).SendMessage("OnTriggerExit", d.Truck.collider);
		TestGame.Click(d.Hud.buttonReset);
		Assert.Equal("Back to the street for 50 $ or to the trailer for 42 $? You have 10,000 $.", popup.messageText.text);
		TestGame.Click(popup.buttonRight);

		Assert.Equal(10000 - 42, p.money);
		Assert.True(p.isInGarage);
		Assert.Equal(0, p.currentCity.ID);
		Assert.Equal("DrivingMode", Application.loadedLevelName);
	}

	// J27: a truck fallen off the world is offered a rescue to the headquarters; it costs nothing, drops the job
	// and leads to the map.
	[Fact]
	public void RescueBringsAFallenTruckToTheHeadquarters()
	{
		TestGame.Reset();
		TestGame.Start();
		PlayerData p = DrivingScene.Profile(0, 20);
		p.currentCity = CityData.Get(2);
		DrivingScene d = new DrivingScene(2).Run();
		TakeJob(2, 3, JobData.JobState.STARTED);
		d.Truck.transform.position = new Vector3(7200, -5, 2100);
		TestGame.Frames(1);
		Assert.Equal("Your truck is stuck. Tow it to your headquarters?", d.Menus.genericPopup.messageText.text);
		TestGame.Click(d.Menus.genericPopup.buttonLeft);
		TestGame.Frames(2);

		Assert.Equal(20, p.money);
		Assert.Equal(0, p.currentCity.ID);
		Assert.True(p.isInGarage);
		Assert.Null(p.currentJob);
		Assert.Equal("StreetmapViewer", Application.loadedLevelName);
	}

	// J27: without the money for a tow, the reset offers the headquarters instead, for free.
	[Fact]
	public void ResetWithoutMoneyOffersTheHeadquarters()
	{
		TestGame.Reset();
		TestGame.Start();
		PlayerData p = DrivingScene.Profile(0, 20);
		p.currentCity = CityData.Get(2);
		DrivingScene d = new DrivingScene(2).Run();
		TestGame.Click(d.Hud.buttonReset);
		Assert.Equal("A tow costs 50 $, and you have 20. Tow the truck to your headquarters for free?", d.Menus.genericPopup.messageText.text);
		TestGame.Click(d.Menus.genericPopup.buttonLeft);
		Assert.Equal(20, p.money);
		Assert.Equal(0, p.currentCity.ID);
	}

	// J27: driving into a ferry terminal offers the crossing to the other city; taking it loads driving mode again
	// with the truck in that city's garage.
	[Fact]
	public void FerryTakesTheTruckToTheOtherCity()
	{
		TestGame.Reset();
		TestGame.Start();
		PlayerData p = DrivingScene.Profile(4);
		DrivingScene d = new DrivingScene(4).Run();
		GameObject terminal = CompanyArea.Get(4).gameObject;
		terminal.AddComponent<TeleporterArea>();
		GameObject trigger = new GameObject("Ferry");
		trigger.transform.SetParent(terminal.transform, false);
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		trigger.AddComponent<TeleporterAreaTrigger>();
		TestGame.Frames(1);
		d.Truck.SendMessage("OnTriggerEnter", trigger.collider);
		Assert.Equal("Take the ferry to Lakeview?", d.Menus.genericPopup.messageText.text);
		TestGame.Click(d.Menus.genericPopup.buttonLeft);

		Assert.Equal(5, p.currentCity.ID);
		Assert.True(p.isInGarage);
		Assert.Equal("DrivingMode", Application.loadedLevelName);
	}
}
