using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs J13-J20 on the map screen: settings, credits, main menu, player menu, bank shop, achievements, rate-us, map.
public class MapMenusTests
{
	// A profile as MenuNewProfile makes it, with its headquarters in the first city and 50,000 to spend, on the map
	// screen (MENU_GAME) with the bank shop's coin packs and the settings page's sliders.
	static MenuManagerMain Map(bool wipeFiles = true, System.Action profile = null)
	{
		TestGame.Reset(wipeFiles);
		TestGame.Start();
		GarageData.BuildHeadquarter(CityData.Get(0));
		CityData.Get(0).unlocked = true;
		PlayerData.CreateProfile("Acme");
		DataManager.Instance.playerData.money = 50000;
		if (profile != null) profile();
		for (int i = 0; i < DataManager.Instance.SMVTutorialPopUpsCompleted.Count; i++) DataManager.Instance.SMVTutorialPopUpsCompleted[i] = true;
		Scene s = MapScene.Build();
		MenuManagerMain mm = s.Get<MenuManagerMain>();
		mm.shopMenu.shopItemPrefab = BankShopItem();
		mm.shopMenu.shopItemSprites = new[] { "coins_1", "coins_2", "coins_3", "coins_4" };
		Sliders(s, mm.settingsMenu);
		return mm;
	}

	// A coin pack of the bank shop: picture, name, label, price and the button that buys it.
	static GameObject BankShopItem()
	{
		GameObject item = Resources.Load<GameObject>("Map/BankShopItem");
		new GameObject("Picture").AddComponent<tk2dSprite>().transform.SetParent(item.transform, false);
		foreach (string name in new[] { "Name", "Label", "Price" })
			new GameObject(name).AddComponent<tk2dTextMesh>().transform.SetParent(item.transform, false);
		new GameObject("Button").AddComponent<tk2dUIItem>().transform.SetParent(item.transform, false);
		return item;
	}

	// The settings page's volume and tilt sliders, each 4 units wide from x -2 to 2, seen through the GUI camera.
	static void Sliders(Scene s, MenuSettings menu)
	{
		Camera cam = Child(s.Get<MapMenu>(), "GUICamera").AddComponent<Camera>();
		cam.orthographic = true;
		cam.gameObject.tag = "StreetMapGUICam";
		SettingsSliderController volume = s.Add<SettingsSliderController>(Child(menu, "Volume"));
		Limit(volume.Bar, "bounds_left", -2);
		Limit(volume.Bar, "bounds_right", 2);
		volume.Bar.gameObject.AddComponent<tk2dUIItem>();
		TiltSensitivitySlider tilt = s.Add<TiltSensitivitySlider>(Child(menu, "Tilt"));
		tilt.leftLimit.position = new Vector3(-2, 0, 0);
		tilt.rightLimit.position = new Vector3(2, 0, 0);
		tilt.bgCollider.gameObject.AddComponent<BoxCollider>();
	}

	static GameObject Child(Component parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static void Limit(Transform bar, string name, float x)
	{
		Transform t = new GameObject(name).transform;
		t.SetParent(bar, false);
		t.position = new Vector3(x, 0, 0);
	}

	// A finger on the screen where the GUI camera shows world x.
	static void Finger(float x)
	{
		Input.Touches.Clear();
		Vector3 p = GameObject.FindGameObjectWithTag("StreetMapGUICam").camera.WorldToScreenPoint(new Vector3(x, 0, 0));
		Input.Touches.Add(new Touch { position = new Vector2(p.x, p.y) });
	}

	// J13: steering, graphics, resolution, distance unit, volume and tilt sensitivity chosen on the settings page are
	// written to settings.cfg when it closes, and the next start reads them back.
	[Fact]
	public void SettingsChosenOnTheSettingsPageAreWrittenToTheSettingsFile()
	{
		MenuManagerMain mm = Map();
		TestGame.Click(mm.actionBar.menuButton);
		TestGame.Click(mm.mainMenu.settingsButton);
		MenuSettings menu = mm.settingsMenu;
		Assert.Equal(MenuManager.MenuState.MENU_SETTINGS, mm.state);

		TestGame.Click(menu.steeringSlider);
		TestGame.Click(menu.graphicsLow);
		TestGame.Click(menu.resolutionLow);
		TestGame.Click(menu.speedMile);
		SettingsSliderController volume = menu.GetComponentInChildren<SettingsSliderController>();
		Finger(0);
		TestGame.Click(volume.Bar.GetComponent<tk2dUIItem>());
		TiltSensitivitySlider tilt = menu.GetComponentInChildren<TiltSensitivitySlider>();
		tilt.OnFingerDown();
		Finger(0);
		TestGame.Frames(2);
		tilt.OnFingerUp();
		Assert.Equal(MenuSettings.ID_ARROW_SELECTED, menu.graphicsLow.GetComponent<tk2dSprite>().spriteId);
		Assert.Equal("50%", volume.progressLabel.text);
		TestGame.Click(menu.closeButton);

		Assert.Equal(MenuManager.MenuState.MENU_MAIN_MENU, mm.state);
		TestGame.Reset(false);
		TestGame.Start();
		SettingData settings = DataManager.Instance.settings;
		Assert.Equal(SettingData.SteeringType.Slider, settings.steeringType);
		Assert.Equal(SettingData.GraphicQuality.Low, settings.graphicQuality);
		Assert.Equal(SettingData.Resolution.Low, settings.resolution);
		Assert.False(settings.useKilometer);
		Assert.Equal(0.5f, settings.volume);
		Assert.Equal(175f, settings.tiltSensitivity);
	}

	// J13: a finger beyond a slider's end sets its end value; the next time the page opens the sliders stand where
	// the settings file puts them.
	[Fact]
	public void SlidersStopAtTheirEndsAndShowTheStoredValues()
	{
		MenuManagerMain mm = Map();
		TestGame.Click(mm.actionBar.menuButton);
		TestGame.Click(mm.mainMenu.settingsButton);
		SettingsSliderController volume = mm.settingsMenu.GetComponentInChildren<SettingsSliderController>();
		TiltSensitivitySlider tilt = mm.settingsMenu.GetComponentInChildren<TiltSensitivitySlider>();
		Finger(-5);
		TestGame.Click(volume.Bar.GetComponent<tk2dUIItem>());
		tilt.OnFingerDown();
		Finger(5);
		TestGame.Frames(2);
		tilt.OnFingerUp();
		TestGame.Click(mm.settingsMenu.closeButton);

		mm = Map(false);
		TestGame.Click(mm.actionBar.menuButton);
		TestGame.Click(mm.mainMenu.settingsButton);
		TestGame.Frames(1);
		Assert.Equal("0%", mm.settingsMenu.GetComponentInChildren<SettingsSliderController>().progressLabel.text);
		Assert.Equal("300%", mm.settingsMenu.GetComponentInChildren<TiltSensitivitySlider>().sensitivityLabel.text);
		Assert.Equal(0f, DataManager.Instance.settings.volume);
	}

	// J15: the map's menu button opens the main menu, whose buttons open the company overview (showing the
	// profile's figures), settings, truck shop and bank shop, each returning to the main menu; closing it returns to
	// the map.
	[Fact]
	public void MainMenuOpensItsScreensAndTheOverviewShowsTheProfile()
	{
		MenuManagerMain mm = Map();
		DataManager.Instance.playerData.name = "Anna";
		DataManager.Instance.playerData.money = 0;
		PlayerData.AddMoney(12000, PlayerData.EARN_TYPE.NULL);
		PlayerData.TakeMoney(2000, PlayerData.SPEND_TYPE.NULL);
		GarageData.BuildGarage(CityData.Get(1));
		TestGame.Click(mm.actionBar.menuButton);
		Assert.Equal(MenuManager.MenuState.MENU_MAIN_MENU, mm.state);
		Assert.False(mm.gameMenu.gameObject.activeSelf);

		TestGame.Click(mm.mainMenu.companyButton);
		CompanyOverviewMenu overview = mm.companyOverviewMenu;
		Assert.True(overview.gameObject.activeSelf);
		Assert.Equal("Anna\nAcme", overview.playerCompanyName.text);
		Assert.Equal("10,000 $", overview.balance.text);
		Assert.Equal("12,000 $", overview.moneyEarned.text);
		Assert.Equal("2,000 $", overview.moneySpent.text);
		Assert.Equal("2/" + Props.GD_MAX_GARAGES, overview.garages.text);
		TestGame.Click(overview.closeButton);
		Assert.Equal(MenuManager.MenuState.MENU_MAIN_MENU, mm.state);
		Assert.False(overview.gameObject.activeSelf);

		MainMenu main = mm.mainMenu;
		foreach ((tk2dUIItem button, MenuBase screen) in new (tk2dUIItem, MenuBase)[] {
			(main.settingsButton, mm.settingsMenu), (main.truckShopButton, mm.truckTrailerShopMenu), (main.shopButton, mm.shopMenu) })
		{
			TestGame.Click(button);
			Assert.True(screen.gameObject.activeSelf);
			TestGame.Click(mm.actionBar.backButton);
			Assert.False(screen.gameObject.activeSelf);
			Assert.Equal(MenuManager.MenuState.MENU_MAIN_MENU, mm.state);
		}
		Assert.True(mm.mainMenu.gameObject.activeSelf);
		TestGame.Click(mm.mainMenu.closeButton);
		Assert.Equal(MenuManager.MenuState.MENU_GAME, mm.state);
		Assert.True(mm.gameMenu.gameObject.activeSelf);
	}

	// J15: with miles chosen the overview gives the distance in miles; a finished job of the player counts as done.
	[Fact]
	public void OverviewGivesMilesWhenChosenAndCountsDoneJobs()
	{
		MenuManagerMain mm = Map();
		DataManager.Instance.settings.useKilometer = false;
		DataManager.Instance.SaveConfigurationSettings();
		DataManager.Instance.playerData.DrivenKilometers = 100000; // metres, as the truck reports them
		JobData job = new JobData(CityData.Get(0), CityData.Get(2), CargoData.Get(1), 500f, 0f, 1, JobData.JobState.NONE, 0f, 0, 0, 0f);
		job.AcceptJob();
		job.CompleteJob();
		TestGame.Click(mm.actionBar.menuButton);
		TestGame.Click(mm.mainMenu.companyButton);

		Assert.Equal("62 miles", mm.companyOverviewMenu.distanceDriven.text);
		Assert.Equal("1", mm.companyOverviewMenu.jobs.text);
	}

	// J14: the credits open from the settings page with the credits text, scroll, and close back to the settings.
	[Fact]
	public void CreditsOpenFromSettingsScrollAndClose()
	{
		MenuManagerMain mm = Map();
		TestGame.Click(mm.actionBar.menuButton);
		TestGame.Click(mm.mainMenu.settingsButton);
		TestGame.Click(mm.settingsMenu.creditsButton);
		MenuCredits credits = mm.credits;
		Assert.Equal(MenuManager.MenuState.MENU_CREDITS, mm.state);
		TestGame.Frames(1);
		float start = credits.content.transform.localPosition.y;
		TestGame.Frames(10);

		Assert.StartsWith("^C000000ffGame^C000000ff", credits.creditsText.text);
		Assert.True(credits.content.transform.localPosition.y > start);
		TestGame.Click(credits.closeButton);
		Assert.Equal(MenuManager.MenuState.MENU_SETTINGS, mm.state);
		Assert.False(credits.gameObject.activeSelf);
		Assert.True(mm.settingsMenu.gameObject.activeSelf);
	}

	// Closing a menu that was the only one open leaves no menu open, instead of failing on the empty menu stack.
	[Fact]
	public void ClosingTheOnlyOpenMenuLeavesNoMenuOpen()
	{
		MenuManagerMain mm = Map();
		mm.OpenMenu(MenuManager.MenuState.MENU_CREDITS);
		TestGame.Frames(1);
		TestGame.Click(mm.credits.closeButton);
		Assert.Equal(MenuManager.MenuState.DEFAULT, mm.state);
		Assert.False(mm.credits.gameObject.activeSelf);
	}

	// J16: the player's truck on the map opens the player menu, which shows the taken job; cancelling it (Yes in the
	// popup) takes the fine once, drops the job and shows the player free.
	[Fact]
	public void PlayerMenuShowsTheJobAndCancelsItForTheFine()
	{
		MenuManagerMain mm = Map();
		JobData job = CityData.Get(0).availableJobs[0];
		job.AcceptJob();
		DataManager.Instance.playerData.currentJob = job;
		int money = DataManager.Instance.playerData.money;
		TestGame.Click(mm.mapViewer.playerTruck.truckButton);
		PlayerMenu menu = mm.playerMenu;
		Assert.Equal(MenuManager.MenuState.MENU_PLAYER, mm.state);
		Assert.Equal("Carrying " + job.cargo.Name + " from Frankfurt to " + job.destinationCity.Name + ".", menu.statusDescription.text);
		Assert.Equal("Cancel job", menu.actionLabel.text);
		Assert.True(menu.currentJobContainer.gameObject.activeSelf);

		TestGame.Click(menu.actionButton.uiitem);
		Assert.Equal("Cancel the job Frankfurt - " + job.destinationCity.Name + "? The fine is " + SettingData.BuildCurrencyString(job.FiendForCancel) + ".",
			mm.genericPopup.messageText.text);
		TestGame.Click(mm.genericPopup.buttonLeft);

		Assert.Null(DataManager.Instance.playerData.currentJob);
		Assert.Equal(money - job.FiendForCancel, DataManager.Instance.playerData.money);
		Assert.Equal("Free", menu.statusName.text);
		Assert.False(menu.currentJobContainer.gameObject.activeSelf);
	}

	// J16: right after the company is named the player has no job, and the player menu offers the jobs of the city
	// nearest the truck: the headquarters' city. The tutorial's destination (city 2) is no city to choose.
	[Fact]
	public void NewCompanysPlayerMenuOffersTheHeadquartersJobs()
	{
		TestGame.Reset();
		TestGame.Start();
		DataManager.Instance.playerData.tutorialState = PlayerData.TutorialState.HEADQUARTER;
		for (int i = 0; i < DataManager.Instance.SMVTutorialPopUpsCompleted.Count; i++) DataManager.Instance.SMVTutorialPopUpsCompleted[i] = true;
		MenuManagerMain mm = MapScene.Build().Get<MenuManagerMain>();
		Assert.False(mm.mapViewer.GetMapCity(CityData.Get(2)).stateUnlocked.gameObject.activeSelf);
		TestGame.Click(mm.mapViewer.GetMapCity(CityData.Get(0)).stateUnlocked);
		TestGame.Click(mm.mapInteractionButton.centerButton);
		mm.newProfileMenu.companyNameInput.Text = "Acme";
		TestGame.Click(mm.newProfileMenu.confirmButton);

		TestGame.Click(mm.mapViewer.playerTruck.truckButton);
		Assert.Equal("Assign job", mm.playerMenu.actionLabel.text);
		TestGame.Click(mm.playerMenu.actionButton.uiitem);
		Assert.Equal(MenuManager.MenuState.MENU_CITY_JOBS, mm.state);
		Assert.Equal("Frankfurt", mm.mapViewer.lastCitySelected.cityData.Name);
		Assert.True(mm.jobsMenu.gameObject.activeSelf);
	}

	// J16: No in the cancel popup keeps the job and the money.
	[Fact]
	public void PlayerMenuKeepsTheJobOnNo()
	{
		MenuManagerMain mm = Map();
		JobData job = CityData.Get(0).availableJobs[0];
		job.AcceptJob();
		DataManager.Instance.playerData.currentJob = job;
		TestGame.Click(mm.mapViewer.playerTruck.truckButton);
		TestGame.Click(mm.playerMenu.actionButton.uiitem);
		TestGame.Click(mm.genericPopup.buttonRight);
		Assert.Same(job, DataManager.Instance.playerData.currentJob);
		Assert.Equal(50000, DataManager.Instance.playerData.money);
		Assert.Equal(MenuManager.MenuState.MENU_PLAYER, mm.state);
	}

	static tk2dUIItem[] OpenBank(MenuManagerMain mm)
	{
		TestGame.Click(mm.actionBar.menuButton);
		TestGame.Click(mm.mainMenu.shopButton);
		return mm.shopMenu.GetComponentsInChildren<tk2dUIItem>().Where(i => i.GetComponent<ShopButton>() != null).ToArray();
	}

	// J17: the bank shop lists the four coin packs; buying one asks the store, which answers unpaid: no money comes
	// in and the shop shows the store's answer.
	[Fact]
	public void BankShopListsFourPacksAndABuyTheStoreRefusesAddsNoMoney()
	{
		MenuManagerMain mm = Map();
		tk2dUIItem[] packs = OpenBank(mm);
		Assert.Equal(4, packs.Length);
		Transform first = packs[0].transform.parent;
		Assert.Equal("100,000 $", first.FindChild("Name").GetComponent<tk2dTextMesh>().text);
		Assert.Equal("Small pack", first.FindChild("Label").GetComponent<tk2dTextMesh>().text);

		packs[0].SimulateClick();
		Assert.Equal("Please wait...", mm.shopMenu.shopMsgLabel.text);
		TestGame.Frames(3);

		Assert.Equal("Purchase cancelled", mm.shopMenu.shopMsgLabel.text);
		Assert.Equal(50000, DataManager.Instance.playerData.money);
	}

	// J17: before the tutorial is complete the shop refuses to sell and asks the store nothing.
	[Fact]
	public void BankShopRefusesBeforeTheTutorialIsComplete()
	{
		MenuManagerMain mm = Map();
		tk2dUIItem[] packs = OpenBank(mm);
		DataManager.Instance.playerData.tutorialState = PlayerData.TutorialState.TUTORIAL;
		TestGame.Click(packs[3]);
		TestGame.Frames(3);

		Assert.Contains("(42)", mm.shopMenu.shopMsgLabel.text);
		Assert.Equal(50000, DataManager.Instance.playerData.money);
	}

	static AchievementManager.AchievementLocalData Counter(AchievementManager.ID id)
	{
		return DataManager.Instance.achievements.achievementLocalData[(int)id];
	}

	// J20: the achievement counters follow what the game reports (garages, money earned and spent, level, jobs, top
	// speed in miles kept as km/h) and, when the profile is loaded, what it holds (cities, kilometres, a job a driver
	// delivered while the game was closed); they are saved with the profile and come back on loading it. A goal reached
	// while not signed in waits, pending.
	[Fact]
	public void AchievementCountersFollowTheGameAndComeBackWithTheProfile()
	{
		TestGame.Reset();
		TestGame.Start();
		GarageData.BuildHeadquarter(CityData.Get(0));
		PlayerData.CreateProfile("Acme");
		GarageData.BuildGarage(CityData.Get(1));
		PlayerData.AddMoney(3000, PlayerData.EARN_TYPE.NULL);
		PlayerData.TakeMoney(1000, PlayerData.SPEND_TYPE.NULL);
		PlayerData.AddExperience(Props.GD_LEVELUP_XP[0]);
		JobData job = new JobData(CityData.Get(0), CityData.Get(1), CargoData.Get(1), 1f, 0f, 1, JobData.JobState.STARTED);
		job.CompleteJob();
		CityData.Get(3).unlocked = true;
		DataManager.Instance.playerData.DrivenKilometers = 120000; // metres, as the truck reports them
		DataManager.Instance.settings.useKilometer = false;
		DataManager.Instance.SaveConfigurationSettings();
		DataManager.Instance.achievements.CheckMaxSpeed(50); // mph, as the speedometer shows it
		DriverData driver = DataManager.Instance.drivers[0];
		driver.HireDriver(GarageData.GetHeadquarter());
		driver.AssignJob(new JobData(CityData.Get(0), CityData.Get(1), CargoData.Get(1), 1f, 0f, 1, JobData.JobState.NONE));
		driver.currentJob.StartDelivering(false);
		int level = DataManager.Instance.playerData.level;
		TestGame.SaveClosedFor(86400); // a day closed: the driver arrives, without an accident

		TestGame.Reset(false);
		TestGame.Start();
		ProfileID slot = new GameObject("Slot1").AddComponent<ProfileID>();
		slot.ProfileNumber = 1;
		ProfileLoader.LoadProfile(slot, "Anna");

		Assert.Equal(2f, Counter(AchievementManager.ID.UNLOCK_GARAGES_100_PERCENT).currentValue);
		Assert.Equal(3000f + job.JobResult, Counter(AchievementManager.ID.MONEY_EARNED_1000_K).currentValue);
		Assert.Equal(1000f, Counter(AchievementManager.ID.MONEY_SPEND_1000_K).currentValue);
		Assert.Equal(level, Counter(AchievementManager.ID.REACH_LEVEL_10).currentValue);
		Assert.Equal(2f, Counter(AchievementManager.ID.JOB_DONE_1).currentValue);
		Assert.Equal(1f, Counter(AchievementManager.ID.UNLOCK_CITIES_100_PERCENT).currentValue);
		Assert.Equal(120f, Counter(AchievementManager.ID.DRIVEN_KM_10000).currentValue);
		Assert.Equal(50f * Props.KM_PER_MILES, Counter(AchievementManager.ID.DRIVEN_MAX_SPEED_150).currentValue, 2);
		Assert.Equal(0f, Counter(AchievementManager.ID.DRIVEN_ACCIDENTS_1000).currentValue);
		Assert.True(Counter(AchievementManager.ID.JOB_DONE_1).onlinePending);
		Assert.False(Counter(AchievementManager.ID.JOB_DONE_1).achieved);
	}

	// J20: the title screen's achievements button asks the games service, which does not sign the player in: the
	// wish to connect is dropped from settings.cfg and no goal counts as achieved.
	[Fact]
	public void AchievementsButtonFindsThePlayerNotSignedIn()
	{
		TestGame.Reset();
		TestGame.Start();
		DataManager.Instance.settings.ConnectToGoogle = true;
		DataManager.Instance.SaveConfigurationSettings();
		GarageData.BuildHeadquarter(CityData.Get(0));
		PlayerData.CreateProfile("Acme");
		Scene s = new Scene("TitleMenu");
		MenuTitle title = s.Get<MenuTitle>();
		title.gameObject.SetActive(true);
		tk2dUIItem button = s.Add<tk2dUIItem>(Child(title, "Achievements"));
		button.sendMessageTarget = title.gameObject;
		button.SendMessageOnClickMethodName = "OpenGooglePlayServices";
		s.Activate();
		TestGame.Click(button);
		TestGame.Frames(2);

		Assert.Contains("\"c2g\":false", File.ReadAllText(TestGame.SettingsFile));
		Assert.Equal(1f, Counter(AchievementManager.ID.UNLOCK_GARAGES_50_PERCENT).currentValue);
		Assert.DoesNotContain(DataManager.Instance.achievements.achievementLocalData, a => a != null && a.achieved);
	}

	// J20: a driver's delivered job counts once, however many other drivers still wait for their pay to be collected.
	[Fact]
	public void EachDriversDeliveredJobCountsOnce()
	{
		TestGame.Reset();
		TestGame.Start();
		GarageData.BuildHeadquarter(CityData.Get(0));
		PlayerData.CreateProfile("Acme");
		foreach (int d in new[] { 0, 1 })
		{
			DriverData driver = DataManager.Instance.drivers[d];
			driver.HireDriver(GarageData.GetHeadquarter());
			driver.AssignJob(new JobData(CityData.Get(0), CityData.Get(1), CargoData.Get(1), 1f, 0f, 1, JobData.JobState.NONE));
			driver.currentJob.StartDelivering(false);
			driver.currentJob.CompleteJob(60, false); // as the driver's trip ends in the destination
		}

		Assert.Equal(2f, Counter(AchievementManager.ID.JOB_DONE_100).currentValue);
	}

	// Opens the main menu from the map (where the rate-us popup may come up) and tells whether the popup came.
	static bool MainMenuAsksRating(MenuManagerMain mm)
	{
		if (mm.state != MenuManager.MenuState.MENU_GAME) TestGame.Click(mm.mainMenu.closeButton);
		TestGame.Click(mm.actionBar.menuButton);
		return mm.state == MenuManager.MenuState.POPUP_RATE_US;
	}

	static void IntervalPassed()
	{
		DataManager.Instance.playerData.rateUsLast -= 121; // the interval of a build that is not for distribution
	}

	// J18: the rate-us popup comes with the main menu only once a truck was bought (the starter truck is not bought, also
	// after a reload); Later puts it off for the interval, No for good.
	[Fact]
	public void RateUsAsksOnceATruckWasBoughtAndRemembersLaterAndNo()
	{
		MenuManagerMain mm = Map();
		DataManager.Instance.SaveCurrentGame();
		DataManager.Destroy();
		Assert.True(DataManager.Instance.TryLoadGame(DataManager.CURRENT_PROFILE_ID));
		Assert.False(MainMenuAsksRating(mm));
		DataManager.Instance.trucks[1].bought = true; // as the truck shop marks a bought truck
		Assert.True(MainMenuAsksRating(mm));
		Assert.Equal("Rate us", mm.rateUsPopup.titleLabel.text);
		TestGame.Click(mm.rateUsPopup.LaterButton);
		Assert.Equal(MenuManager.MenuState.MENU_MAIN_MENU, mm.state);
		Assert.False(MainMenuAsksRating(mm));

		IntervalPassed();
		Assert.True(MainMenuAsksRating(mm));
		TestGame.Click(mm.rateUsPopup.NoButton);
		Assert.Equal(MenuManager.MenuState.MENU_MAIN_MENU, mm.state);
		IntervalPassed();
		Assert.False(MainMenuAsksRating(mm));
	}

	// J18: before the tutorial is complete the popup never comes; Yes is remembered as No is.
	[Fact]
	public void RateUsWaitsForTheTutorialAndRemembersYes()
	{
		MenuManagerMain mm = Map();
		DataManager.Instance.trucks[1].bought = true;
		DataManager.Instance.playerData.tutorialState = PlayerData.TutorialState.PROFILE;
		Assert.False(MainMenuAsksRating(mm));
		DataManager.Instance.playerData.tutorialState = PlayerData.TutorialState.COMPLETE;
		Assert.True(MainMenuAsksRating(mm));
		TestGame.Click(mm.rateUsPopup.YesButton);
		Assert.Equal(MenuManager.MenuState.MENU_MAIN_MENU, mm.state);
		IntervalPassed();
		Assert.False(MainMenuAsksRating(mm));
	}

	// The highlighted route as the map draws it (the lines of its nearest detail level).
	static Vector2[] Route(MapMenu map)
	{
		var lines = (System.Collections.Generic.List<Vectrosity.VectorLine>)typeof(MapMenu)
			.GetField("vectorLinesHighlighted", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(map);
		return lines == null ? new Vector2[0] : lines.Where(l => l.lineWidth == 1f).SelectMany(l => l.points2).ToArray();
	}

	// J19: the map puts a marker on every city (the headquarters' with its garage, a locked city locked, none on the
	// tutorial's destination once the tutorial has unlocked it), on each hired driver and on the player's truck;
	// choosing a job in a city's list pins its two cities and highlights its route along the road network from the start
	// city's node to the destination's.
	[Fact]
	public void MapMarksCitiesDriversAndTruckAndHighlightsAJobsRoute()
	{
		MenuManagerMain mm = Map(true, () => {
			DataManager.Instance.drivers[0].HireDriver(GarageData.BuildGarage(CityData.Get(4)));
			CityData.Get(2).unlocked = true;
		});
		MapMenu map = mm.mapViewer;
		Assert.False(map.GetMapCity(CityData.Get(2)).stateUnlocked.gameObject.activeSelf);
		MapCity hq = map.GetMapCity(CityData.Get(0));
		Assert.Equal(6, map.transform.Find("Cities").childCount);
		Assert.Equal("map_city_garage_marker", hq.stateUnlocked.GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.True(map.GetMapCity(CityData.Get(3)).stateLocked.activeSelf);
		Assert.Equal(CityData.Get(4).position * MapMenu.MAPSCALE, map.GetMapDriver(DataManager.Instance.drivers[0]).position);
		Assert.Equal(CityData.Get(0).position * MapMenu.MAPSCALE, map.playerTruck.position);

		TestGame.Click(hq.stateUnlocked);
		TestGame.Click(mm.cityMenu.jobsButton);
		JobListItem item = mm.jobsMenu.jobListing.GetComponentsInChildren<JobListItem>()[0];
		TestGame.Click(item.button);

		Assert.True(hq.mapPin.activeSelf);
		Assert.True(map.GetMapCity(item.job.destinationCity).mapPin.activeSelf);
		Vector2[] route = Route(map);
		Assert.Equal(CityData.Get(0).position * MapMenu.MAPSCALE, route.First());
		Assert.Contains(route, p => p == new Vector2(50, 50)); // the crossing every way out of the first city passes
		Assert.Equal(item.job.destinationCity.position * MapMenu.MAPSCALE, route.Last());
	}

	// J19: back on the map with a taken job, the map highlights the way from the truck's road to the start city, and
	// once the cargo is loaded, to the destination.
	[Fact]
	public void MapHighlightsTheWayFromTheTruckToTheJobsNextCity()
	{
		JobData job = null;
		MenuManagerMain mm = Map(true, () =>
		{
			job = new JobData(CityData.Get(1), CityData.Get(4), CargoData.Get(1), 1f, 0f, 1, JobData.JobState.ACCEPTED);
			DataManager.Instance.playerData.currentJob = job;
			int road = NTNodeDatabaseManager.Inst.RoadsFetched.FindIndex(r => r.Nodes.Any(n => n.ID == CityData.Get(0).nodeID));
			DataManager.Instance.playerData.truckRoadPos = new PlayerTruck.TruckPosObj(road, 0.5f, 0);
		});
		Assert.Equal(CityData.Get(1).position * MapMenu.MAPSCALE, Route(mm.mapViewer).Last());
		Assert.True(mm.mapViewer.GetMapCity(CityData.Get(1)).mapPin.activeSelf);

		job.StartDelivering(true);
		TestGame.Click(mm.actionBar.menuButton);
		TestGame.Click(mm.mainMenu.closeButton);
		TestGame.Frames(1);
		Assert.Equal(CityData.Get(4).position * MapMenu.MAPSCALE, Route(mm.mapViewer).Last());
		Assert.False(mm.mapViewer.GetMapCity(CityData.Get(1)).mapPin.activeSelf);
	}
}
