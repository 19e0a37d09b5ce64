using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs J28-J34: the services around driving (traffic, terrain, pause, sound, language, analytics, cheats).
public class DrivingServicesTests
{
	// The events the game sent, as "category/action/label".
	static List<string> Hits(AnalyticsIntegration analytics)
	{
		return analytics.GAv3.hits.Select(h => h.fields["category"] + "/" + h.fields["action"] + "/" + h.fields["label"]).ToList();
	}

	// J31: ambient sound plays on the general channel and effects on the SFX channel, each scaled by its volume setting;
	// moving the effects slider in the settings rescales the playing effects and leaves the rest. An effect stopped long
	// enough for its clip to be cleaned up plays again.
	[Fact]
	public void SoundChannelsFollowVolumeSettingsAndTheSettingsSlider()
	{
		TestGame.Reset();
		DataManager.Instance.settings.volume = 0.5f;
		DataManager.Instance.settings.volumeFX = 0.8f;
		Scene scene = new Scene();
		SoundCreator ambient = scene.Get<SoundCreator>();
		ambient.createThis = SoundManager.Sounds.Background_City;
		ambient.isLoop = true;
		SoundCreator chicken = new GameObject("Chicken").AddComponent<SoundCreator>();
		chicken.createThis = SoundManager.Sounds.Chicken;
		chicken.useUserSettings = chicken.isSFX = true;
		chicken.volume = 0.5f;
		MenuSettings settingsMenu = scene.Get<MenuSettings>();
		SettingsSliderController slider = scene.Get<SettingsSliderController>();
		slider.targetValue = SettingsSliderController.TargetValue.VolumeFX;
		new GameObject("bounds_left").transform.SetParent(slider.Bar, false);
		Transform right = new GameObject("bounds_right").transform;
		right.SetParent(slider.Bar, false);
		right.localPosition = new Vector3(4, 0, 0);
		new GameObject("GUICam").AddComponent<Camera>().tag = "StreetMapGUICam";
		scene.Activate();
		TestGame.Frames(2);

		Assert.True(ambient.myAudio.isPlaying && ambient.myAudio.loop);
		Assert.Equal(0.5f, ambient.myAudio.volume, 4);
		Assert.Equal(0.4f, chicken.myAudio.volume, 4);
		Assert.Equal(3.2f, slider.Progress.transform.position.x, 4);

		foreach (FieldInfo f in typeof(MenuSettings).GetFields())
			if (f.FieldType == typeof(tk2dUIItem)) ((tk2dUIItem)f.GetValue(settingsMenu)).gameObject.AddComponent<tk2dSprite>();
		settingsMenu.Open();
		slider.Progress.transform.position = new Vector3(1, 0, 0);
		TestGame.Frames(1);

		Assert.Equal(0.25f, DataManager.Instance.settings.volumeFX, 4);
		Assert.Equal("25%", slider.progressLabel.text);
		Assert.Equal(0.125f, chicken.myAudio.volume, 4);
		Assert.Equal(0.5f, ambient.myAudio.volume, 4);

		chicken.myAudio.Stop();
		TestGame.Frames(200);
		SoundManager.PlaySound(chicken.myAudio);
		Assert.True(chicken.myAudio.isPlaying);
	}

	// The first scene's font switcher and language check on a device with the given locale, then a text mesh of a
	// later scene that takes the font; support names the event the check raised.
	static tk2dTextMesh StartOnDevice(string locale, out string support)
	{
		TestGame.Reset();
		CultureInfo was = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(locale);
		foreach (string font in new[] { "default/default", "chinese_traditional/chinese_traditional" })
			Scene.Prefab<tk2dFontData>("Fonts/" + font + "_fontData");
		Scene app = new Scene("AppStart");
		app.Get<FontSwitcher>();
		LanguageSupportEvent check = app.Get<LanguageSupportEvent>();
		string said = null;
		foreach (string e in new[] { "Supported", "NotSupported" })
			((UnityEngine.Events.UnityEvent)typeof(LanguageSupportEvent).GetField("onSystemLanguage" + e, BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(check)).AddListener(() => said = e);
		app.Activate();
		TestGame.Frames(1);
		Scene menu = new Scene("TitleMenu");
		tk2dTextMesh text = menu.Get<tk2dTextMesh>();
		text.gameObject.AddComponent<Tk2dFontSwitchSubscriber>();
		menu.Activate();
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = was;
		support = said;
		return text;
	}

	// J32: on a Hong Kong device the game counts the language as supported and its texts take the traditional Chinese
	// font, enlarged; the texts themselves stay English, the only language shipped.
	[Fact]
	public void TextsTakeTheFontOfTheDeviceLanguage()
	{
		string support;
		tk2dTextMesh text = StartOnDevice("zh-HK", out support);

		Assert.Equal("Supported", support);
		Assert.Equal("chinese_traditional_fontData", text.font.name);
		Assert.Equal(1.3f, text.scale.x, 4);
		Assert.Equal("{0}%", SmartLocalization.LanguageManager.Instance.GetTextValue("Percent"));
	}

	// A language without texts is not supported and gets the default font; English is supported.
	[Fact]
	public void UnsupportedLanguagesFallBackToTheDefaultFont()
	{
		string support;
		tk2dTextMesh text = StartOnDevice("de-DE", out support);
		Assert.Equal("NotSupported", support);
		Assert.Equal("default_fontData", text.font.name);
		Assert.Equal(1f, text.scale.x);

		StartOnDevice("en-GB", out support);
		Assert.Equal("Supported", support);
	}

	// Driving from the headquarters in city 0 with an accepted job to city 1.
	static DrivingScene DriveWithJob()
	{
		TestGame.Reset();
		TestGame.Start();
		DrivingScene.Profile(0);
		JobData job = new JobData(CityData.Get(0), CityData.Get(1), CargoData.Get(1), 2f, 0.5f, 1, JobData.JobState.NONE);
		job.AcceptJob();
		DataManager.Instance.playerData.currentJob = job;
		return new DrivingScene(0).Run();
	}

	// J30: the HUD's menu button pauses driving and saves the job and the truck's position; the map opens over the
	// sleeping driving scene, and driving on wakes it with the truck where it stood.
	[Fact]
	public void PauseToTheMapAndBackKeepsTheJobAndTheTruck()
	{
		DrivingScene d = DriveWithJob();
		JobData job = DataManager.Instance.playerData.currentJob;
		TestGame.Click(d.Menus.genericPopup.buttonCenter);
		Vector3 at = d.Truck.transform.position + new Vector3(300, 0, 40);
		d.Truck.transform.position = at;

		TestGame.Click(d.Hud.menuButton);
		TestGame.Frames(3);

		Assert.Equal(LoadingManager.LoadState.BOTH, LoadingManager.Instance.currentState);
		Assert.False(d.Scene.Root.activeSelf);
		Assert.Equal(0f, Time.timeScale);

		new GameObject("StreetmapViewer");
		LoadingManager.Instance.LoadDrivingMode();
		TestGame.Frames(2);

		Assert.Null(GameObject.Find("StreetmapViewer"));
		Assert.True(d.Scene.Root.activeSelf);
		Assert.Contains(MenuManager.MenuState.DRIVING_MODE, d.Menus.menuStates);
		Assert.True(d.Hud.controlsEnabled);
		Assert.Equal(at, d.Truck.transform.position);
		Assert.Same(job, DataManager.Instance.playerData.currentJob);
		Assert.Equal(JobData.JobState.ACCEPTED, job.jobState);
		DataManager.Destroy();
		Assert.True(DataManager.Instance.TryLoadGame(DataManager.CURRENT_PROFILE_ID));
		Assert.Equal(at, DataManager.Instance.playerData.truckPosition);
		Assert.Equal(1, DataManager.Instance.playerData.currentJob.destinationCity.ID);
	}

	// Closing the app while driving outside a garage saves the job and where the truck stands.
	[Fact]
	public void QuittingWhileDrivingSavesTheJobAndTheTruck()
	{
		DrivingScene d = DriveWithJob();
		TestGame.Click(d.Menus.genericPopup.buttonCenter);
		Vector3 at = d.Truck.transform.position + new Vector3(300, 0, 40);
		d.Truck.transform.position = at;
		CompanyArea.Get(0).SendMessage("OnTriggerExit", d.Truck.collider);

		EngineLoop.Quit();
		DataManager.Destroy();

		Assert.True(DataManager.Instance.TryLoadGame(DataManager.CURRENT_PROFILE_ID));
		PlayerData player = DataManager.Instance.playerData;
		Assert.False(player.isInGarage);
		Assert.Equal(at, player.truckPosition);
		Assert.Equal(JobData.JobState.ACCEPTED, player.currentJob.jobState);
	}

	// J33: taking the trailer of the player's job reaches Google Analytics as the player's job starting.
	[Fact]
	public void PlayerJobEventsReachAnalytics()
	{
		DrivingScene d = DriveWithJob();
		TestGame.Click(d.Menus.genericPopup.buttonCenter);
		Scene services = new Scene("GameServices");
		AnalyticsIntegration analytics = services.Get<AnalyticsIntegration>();
		services.Activate();
		TestGame.Frames(1);

		CompanyArea.Get(0).SendMessage("OnTriggerEnter", d.Truck.collider);
		AttachableTrailer trailer = Object.FindObjectOfType<AttachableTrailer>();
		d.Truck.GetComponentInChildren<TrailerHitch>().SendMessage("OnTriggerEnter", trailer.supportCollider);
		TestGame.Click(d.Hud.detachTrailerButton);

		Assert.Equal(JobData.JobState.STARTED, DataManager.Instance.playerData.currentJob.jobState);
		Assert.Equal(new[] { "Player Job Statistics/Status/Started" }, Hits(analytics));
	}

	// A terrain tile's scene as the engine would load it: its node at the tile's corner holding the terrain, and a
	// tree next to the tile's road that needs medium graphics and a road sign that any quality shows.
	static void TileScene(string level, List<string> loaded)
	{
		loaded.Add(level);
		if (!level.StartsWith("Scene")) return;
		string[] xy = level.Substring(5).Split('_');
		GameObject node = new GameObject("node" + xy[0] + "_" + xy[1]);
		node.transform.position = new Vector3(int.Parse(xy[0]), 0, int.Parse(xy[1])) * TerrainManager.TILE_SIZE;
		new GameObject("terrain" + xy[0] + "_" + xy[1]).AddComponent<Terrain>().transform.SetParent(node.transform, false);
		foreach (SettingData.GraphicQuality needs in new[] { SettingData.GraphicQuality.Medium, SettingData.GraphicQuality.Low })
		{
			GameObject thing = new GameObject(needs == SettingData.GraphicQuality.Low ? "sign" : "tree");
			thing.AddComponent<MeshRenderer>();
			thing.AddComponent<LevelOfDetail>().requiredQuality = needs;
			thing.transform.SetParent(node.transform, false);
			thing.transform.localPosition = new Vector3(780, 0, 60);
		}
	}

	// J29: on low graphics the terrain tile under the truck is loaded with the low level of detail, the camera sees
	// less far, and what needs better graphics stays hidden; once the truck is far away its tile is freed and the new
	// one loaded.
	[Fact]
	public void TerrainTilesFollowTheTruckWithTheLevelOfDetailOfTheSettings()
	{
		TestGame.Reset();
		TestGame.Start();
		DrivingScene.Profile(0);
		DataManager.Instance.settings.graphicQuality = SettingData.GraphicQuality.Low;
		List<string> loaded = new List<string>();
		EngineLoop.LevelContents = level => TileScene(level, loaded);
		DrivingScene d = new DrivingScene(0);
		Camera camera = d.Scene.Get<CameraController>().camera;
		d.Scene.Get<TerrainManager>().cameraTransform = camera.transform;
		d.Scene.Get<LevelOfDetailManager>().playerCamera = camera;
		d.Run();

		Assert.Equal(new[] { "Scene1_2" }, loaded);
		GameObject tile = GameObject.Find("node1_2");
		Terrain terrain = tile.GetComponentInChildren<Terrain>();
		Assert.Equal(2, terrain.heightmapMaximumLOD);
		Assert.Equal(75f, terrain.basemapDistance);
		Assert.Equal(LevelOfDetailManager.QUALITY_SETTING_LOW, QualitySettings.GetQualityLevel());
		Assert.Equal(180f, camera.farClipPlane, 3);
		Assert.Equal(180f, RenderSettings.fogEndDistance, 3);
		Assert.False(tile.transform.Find("tree").renderer.enabled);
		Assert.True(tile.transform.Find("sign").renderer.enabled);

		camera.transform.position = new Vector3(4700, 0, 9800);
		System.Threading.Thread.Sleep(1100);
		TestGame.Frames(3);

		Assert.True(tile == null);
		Assert.Equal(new[] { "Scene1_2", "Scene4_9" }, loaded);
	}

	// Driving from city 0 on high graphics, the scene's traffic with one car prefab, a car every second, cars kept up to
	// 3 km from the truck.
	static AIManager DriveInTraffic(out DrivingScene d)
	{
		TestGame.Reset();
		TestGame.Start();
		DrivingScene.Profile(0);
		DataManager.Instance.settings.graphicQuality = SettingData.GraphicQuality.High;
		d = new DrivingScene(0).Run();
		Scene.Prefab<Rigidbody>("Cars/car");
		Scene.Prefab<CarFade>("Cars/car");
		AIManager ai = AIManager.Inst;
		ai.CarPrefabs = new[] { Scene.Prefab<SplineCarAIController>("Cars/car") };
		ai.TrafficSpawnerTime = 1f;
		ai.DespawnDistance = 3000f;
		UnityEngine.Random.seed = 3;
		return ai;
	}

	// The road from the crossing to city 0, which traffic drives towards the crossing.
	static NTRoadInfo CityRoad()
	{
		return NTNodeDatabaseManager.Inst.RoadsFetched.Find(r => r.Nodes.Length > 3 && r.End.ID == CityData.Get(0).nodeID);
	}

	// The road and lane the game's road projection finds under a car.
	static string RoadAndLaneUnder(SplineCarAIController car)
	{
		MainPointData under = new MainPointData();
		under.UpdateProjection(car.transform.position, null);
		return under.Road.Index + "/" + under.Lane;
	}

	// J28: a car appears on a road near the truck, drives along its lane towards the crossing, and is removed once the
	// truck is far away.
	[Fact]
	public void TrafficSpawnsNearTheTruckFollowsItsLaneAndDespawnsFarAway()
	{
		DrivingScene d;
		AIManager ai = DriveInTraffic(out d);
		TestGame.Frames(260);
		SplineCarAIController car = Assert.Single(ai.CarList);
		Assert.Same(CityRoad(), car.CurrentRoad);
		float t = car.T;

		TestGame.Frames(50);
		Assert.InRange(t - car.T, 0.01f, 0.03f);
		Assert.Equal(car.CurrentRoad.Index + "/" + car.CurrentLane, RoadAndLaneUnder(car));

		d.Truck.transform.position += new Vector3(0, 0, 5000);
		TestGame.Frames(200);
		Assert.True(car == null);
		Assert.DoesNotContain(car, ai.CarList);
	}

	// A car stops before a red light on its lane and drives on once the light is green.
	[Fact]
	public void CarsStopAtARedLightAndGoOnGreen()
	{
		DrivingScene d;
		AIManager ai = DriveInTraffic(out d);
		ai.TrafficDensity = 1;
		NTRoadInfo road = CityRoad();
		int lane = road.GetOuterLaneFromDirection(false);
		Scene crossing = new Scene("Crossing");
		TrafficLight light = crossing.Get<TrafficLight>();
		light.timeToChangeRGY = new[] { 600f, 600f, 600f };
		light.transform.position = road.spline.Interp(0.45f, EasingType.Linear, true, true) + road.GetLanePerpendicularOnRoad(lane, 0.45f);
		crossing.Activate();
		SplineCarAIController car = ai.SpawnNewCar(road.Index, false, 0.5f, lane, false, false);

		TestGame.Frames(600);
		Assert.True(car.CurrentSpeed < 0.1f);
		Assert.InRange(car.T - light.T, 0f, 5f / road.spline.Size);

		light.ForceNextState();
		TestGame.Frames(1);
		light.ForceNextState();
		TestGame.Frames(200);
		Assert.Equal(TrafficLight.TrafficLightStates.Green, light.CurrentState);
		Assert.True(car.T < light.T);
	}

	// One approach of a crossing without lights: the approach box with its stop line and its exit.
	static CrossingTrigger Approach(Scene crossing, string name)
	{
		GameObject approach = new GameObject(name);
		approach.transform.SetParent(crossing.Root.transform, false);
		CrossingTrigger trigger = approach.AddComponent<CrossingTrigger>();
		foreach (System.Type part in new[] { typeof(CrossingStopLineTrigger), typeof(CrossingExitTrigger) })
		{
			GameObject line = new GameObject(part == typeof(CrossingExitTrigger) ? "Exit" : "StopLine");
			line.transform.SetParent(approach.transform, false);
			line.AddComponent(part);
		}
		return trigger;
	}

	// At a crossing without lights the car coming from the right goes first; the other waits at its stop line until
	// that car has left the crossing, then goes. A truck that crossed before holds no approach once it has left.
	[Fact]
	public void CarsAtACrossingGiveWayToTheRight()
	{
		DrivingScene d;
		AIManager ai = DriveInTraffic(out d);
		ai.TrafficDensity = 2;
		GameObject prefab = Resources.Load<GameObject>("Cars/car");
		new GameObject("Body", typeof(BoxCollider)).transform.SetParent(prefab.transform, false);
		GameObject sensor = new GameObject("Sensor", typeof(BoxCollider));
		sensor.collider.isTrigger = true;
		sensor.transform.SetParent(prefab.transform, false);
		SplineCarAIController mine = ai.SpawnNewCar(CityRoad().Index, false, 0.5f, 1, false, false);
		SplineCarAIController fromRight = ai.SpawnNewCar(CityRoad().Index, false, 0.3f, 1, false, false);
		Collider myBody = mine.transform.Find("Body").collider, rightBody = fromRight.transform.Find("Body").collider;
		Scene crossing = new Scene("Crossing");
		CrossingTrigger here = Approach(crossing, "here"), right = Approach(crossing, "right");
		here.rightTrigger = right;
		right.leftTrigger = here;
		crossing.Activate();
		TestGame.Frames(1);
		GameObject truck = new GameObject("Truck", typeof(BoxCollider));
		truck.layer = 15;
		right.transform.Find("StopLine").SendMessage("OnTriggerEnter", truck.collider);
		here.transform.Find("Exit").SendMessage("OnTriggerEnter", truck.collider);

		here.SendMessage("OnTriggerEnter", myBody);
		right.SendMessage("OnTriggerEnter", rightBody);
		for (int i = 0; i < 100; i++)
		{
			here.transform.Find("StopLine").SendMessage("OnTriggerStay", myBody);
			right.transform.Find("StopLine").SendMessage("OnTriggerStay", rightBody);
			TestGame.Frames(1);
		}
		Assert.True(right.isCrossing && !here.isCrossing);
		Assert.True(mine.CurrentSpeed < 0.1f && fromRight.CurrentSpeed > 10f);

		right.SendMessage("OnTriggerExit", rightBody);
		here.transform.Find("Exit").SendMessage("OnTriggerEnter", fromRight.transform.Find("Sensor").collider);
		here.transform.Find("StopLine").SendMessage("OnTriggerStay", myBody);
		TestGame.Frames(200);
		Assert.True(here.isCrossing);
		Assert.True(mine.CurrentSpeed > 10f);
	}

	// The driving HUD's cheat panel for a profile past the tutorial: a release-hidden object holding the cheat widgets,
	// woken a frame ago.
	static Scene CheatPanel(out CheatMoney money, out CheatLevel level, out CheatResetNewJobCD coolDown)
	{
		TestGame.Reset();
		DataManager.Instance.playerData.tutorialState = PlayerData.TutorialState.COMPLETE;
		Scene panel = new Scene("cheats");
		panel.Root.AddComponent<HideOnRelease>();
		money = panel.Get<CheatMoney>();
		money.amount = 1000;
		level = panel.Get<CheatLevel>();
		level.amount = 400;
		coolDown = panel.Get<CheatResetNewJobCD>();
		panel.Get<CheatSequence>().target.SetActive(false);
		panel.Get<Camera>().tag = "MainCamera";
		panel.Activate();
		TestGame.Frames(1);
		return panel;
	}

	// J34: the teleport cheat (a HUD cheat button sending TeleportToDestination) saves the truck on the ground of the city
	// the job goes to next, the start city of a job not yet loaded.
	[Fact]
	public void TeleportCheatSavesTheTruckInTheJobsNextCity()
	{
		DrivingScene d = DriveWithJob();
		TestGame.Click(d.Menus.genericPopup.buttonCenter);
		tk2dUIItem teleport = new GameObject("Teleport").AddComponent<tk2dUIItem>();
		teleport.sendMessageTarget = d.Game.gameObject;
		teleport.SendMessageOnClickMethodName = "TeleportToDestination";
		TestGame.Click(teleport);

		DataManager.Destroy();
		Assert.True(DataManager.Instance.TryLoadGame(DataManager.CURRENT_PROFILE_ID));
		Assert.Equal(new Vector3(1800, 0, 2100), DataManager.Instance.playerData.truckPosition);
	}

#if ENABLE_CHEATS
	// J34 (cheat build): the secret left-right sequence (after a wrong first click) shows its hidden target; the cheat
	// buttons give and take money, give experience up to a level-up, take it back down to level 1 and no further, and
	// reset the job cool-down.
	[Fact]
	public void CheatWidgetsChangeMoneyLevelAndJobCoolDown()
	{
		CheatMoney money; CheatLevel level; CheatResetNewJobCD coolDown;
		CheatSequence sequence = CheatPanel(out money, out level, out coolDown).Get<CheatSequence>();
		PlayerData player = DataManager.Instance.playerData;

		foreach (tk2dUIItem side in new[] { 1, 0, 1, 0, 1, 0, 1 }.Select(i => i == 0 ? sequence.leftButton : sequence.rightButton))
			TestGame.Click(side);
		Assert.True(sequence.target.activeSelf);
		TestGame.Click(money.myButtonPlus);
		TestGame.Click(money.myButtonPlus);
		TestGame.Click(money.myButtonMinus);
		TestGame.Click(level.myButtonPlus);
		player.newJobCoolDown = 9;
		UnityEngine.Random.seed = 1;
		TestGame.Click(coolDown.myButton);

		Assert.Equal(1000, player.money);
		Assert.Equal(2, player.level);
		Assert.Equal(4, player.experience);
		Assert.Equal(0, player.newJobCoolDown);
		TestGame.Click(level.myButtonMinus);
		TestGame.Click(level.myButtonMinus);
		Assert.Equal((1, 0), (player.level, player.experience));
	}

	// The HUD shows its cheat panel, and the end-job cheat completes and pays the player's job, puts the truck at the
	// destination and goes to the map.
	[Fact]
	public void EndJobCheatCompletesTheJobAndGoesToTheMap()
	{
		DrivingScene d = DriveWithJob();
		TestGame.Click(d.Menus.genericPopup.buttonCenter);
		Scene panel = new Scene("cheats");
		CheatEndJob endJob = panel.Get<CheatEndJob>();
		panel.Activate();
		TestGame.Frames(1);
		PlayerData player = DataManager.Instance.playerData;
		JobData job = player.currentJob;
		int money = player.money;

		TestGame.Click(endJob.myButton);
		TestGame.Frames(3);

		Assert.True(d.Hud.cheats.activeSelf);
		Assert.Equal(JobData.JobState.COMPLETED, job.jobState);
		Assert.Equal(money + job.JobResult, player.money);
		Assert.Equal(new Vector3(job.destinationCity.position.x, 0, job.destinationCity.position.y), player.truckPosition);
		Assert.Equal(LoadingManager.LoadState.BOTH, LoadingManager.Instance.currentState);
	}

	// A long cool-down is refused five times and reset on the sixth click; at level 10 no experience is given.
	[Fact]
	public void CheatsRefuseALongCoolDownFiveTimesAndStopAtLevelTen()
	{
		CheatMoney money; CheatLevel level; CheatResetNewJobCD coolDown;
		CheatPanel(out money, out level, out coolDown);
		PlayerData player = DataManager.Instance.playerData;
		player.newJobCoolDown = 45;
		player.level = 10;

		for (int i = 0; i < 5; i++) TestGame.Click(coolDown.myButton);
		Assert.Equal(45, player.newJobCoolDown);
		TestGame.Click(coolDown.myButton);
		Assert.Equal(0, player.newJobCoolDown);
		TestGame.Click(level.myButtonPlus);
		Assert.Equal(0, player.experience);
	}
#else
	// J34 (default build): the cheat panel removes itself with its widgets, and the HUD keeps its cheat panel hidden.
	[Fact]
	public void CheatPanelRemovesItselfInADefaultBuild()
	{
		CheatMoney money; CheatLevel level; CheatResetNewJobCD coolDown;
		Scene panel = CheatPanel(out money, out level, out coolDown);
		Assert.True(panel.Root == null && money == null);
		DrivingScene d = DriveWithJob();
		Assert.False(d.Hud.cheats.activeSelf);
	}
#endif
}
