using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniJSON;
using UnityEngine;
using Xunit;

public class CompanyTests
{
	// The map screen of a company past the tutorial: headquarters in Frankfurt, Frankfurt and Oakridge visited, the
	// given money and level.
	static MenuManagerMain Map(int money = 50000, int level = 1, System.Action more = null)
	{
		TestGame.Reset();
		TestGame.Start();
		UnityEngine.Random.seed = 7;
		DataManager.SetCurrentProfile(1);
		PlayerData p = DataManager.Instance.playerData;
		GarageData.BuildHeadquarter(CityData.Get(0));
		PlayerData.CreateProfile("Test Haulage");
		p.money = money;
		p.level = level;
		List<bool> done = DataManager.Instance.SMVTutorialPopUpsCompleted;
		for (int i = 0; i < done.Count; i++) done[i] = true;
		CityData.Get(0).unlocked = CityData.Get(1).unlocked = true;
		if (more != null) more();
		return MapScene.Build().Get<MenuManagerMain>();
	}

	static void Click(GUIButton button) { TestGame.Click(button.uiitem); }

	// Opens the jobs menu of a city through its map marker and the city menu.
	static JobListItem[] OpenJobs(MenuManagerMain m, int city)
	{
		TestGame.Click(m.mapViewer.GetMapCity(CityData.Get(city)).stateUnlocked);
		TestGame.Click(m.cityMenu.jobsButton);
		return m.jobsMenu.jobListing.GetComponentsInChildren<JobListItem>();
	}

	// Opens the garage menu of a city through its map marker and the city menu.
	static void OpenGarage(MenuManagerMain m, int city)
	{
		TestGame.Click(m.mapViewer.GetMapCity(CityData.Get(city)).stateUnlocked);
		TestGame.Click(m.cityMenu.garageButton);
	}

	// Opens the truck and trailer shop through the map's menu button and the main menu.
	static List<TruckTrailerShopListItem_wip> OpenShop(MenuManagerMain m)
	{
		TestGame.Click(m.actionBar.menuButton);
		TestGame.Click(m.mainMenu.truckShopButton);
		return m.truckTrailerShopMenu.getItemList;
	}

	// Taps a shop entry: the finger lands on the scrolling list and lifts without moving it, then the entry takes the
	// click.
	static void Tap(TruckTrailerShopListItem_wip item)
	{
		tk2dUIItem list = item.transform.parent.GetComponent<tk2dUIDragScrollItem>().uiItem;
		list.SimulateDown();
		TestGame.Frames(1);
		list.SimulateUp();
		TestGame.Click(item.button);
	}

	// A job of 84 km (Frankfurt - Oakridge) paying 10 a km: cancelling it costs 168.
	static JobData Job() { return new JobData(CityData.Get(0), CityData.Get(1), CargoData.Get(0), 10f, 0f, 1, JobData.JobState.NONE); }

	// Hires a driver into the headquarters, with a job if given.
	static DriverData Hire(int driver, JobData job = null)
	{
		DriverData d = DataManager.Instance.drivers[driver];
		d.HireDriver(GarageData.GetHeadquarter());
		if (job != null) d.AssignJob(job);
		return d;
	}

	// Saves, closes the game for the given seconds (the save's time moved back by that much) and starts it again with
	// that save on the map screen; the first driver's next accident, if any, is due after the given road distance.
	static MenuManagerMain Reopen(int seconds, float accidentAt = 0)
	{
		TestGame.SaveClosedFor(seconds, accidentAt);
		TestGame.Reset(false);
		TestGame.Start();
		Assert.True(DataManager.Instance.TryLoadGame(1));
		return MapScene.Build().Get<MenuManagerMain>();
	}

	static int Money { get { return DataManager.Instance.playerData.money; } }

	static string SaveFile { get { return Path.Combine(TestGame.DataPath, "savegame_1.save"); } }

	static JSONDict<string, object> Save() { return (JSONDict<string, object>)Json.Deserialize(File.ReadAllText(SaveFile)); }

	// The number of entries of a list in the save file.
	static int Saved(string key) { return Save().GetList(key).Count; }

	// J7: Frankfurt's jobs menu lists four jobs from Frankfurt; taking one makes it the accepted current job and
	// starts driving.
	[Fact]
	public void TakingAJobMakesItTheCurrentJobAndStartsDriving()
	{
		MenuManagerMain m = Map();
		JobListItem[] items = OpenJobs(m, 0);

		Assert.Equal("Jobs in Frankfurt", m.jobsMenu.headlineLabel.text);
		Assert.Equal(4, items.Length);
		Assert.All(items, i => Assert.StartsWith("Frankfurt - ", i.routeLabel.text));
		JobListItem item = items.First(i => i.levelLabel.text == "1");
		TestGame.Click(item.button);
		Click(m.jobsMenu.driveMyselfButton);
		TestGame.Frames(1);

		JobData job = DataManager.Instance.playerData.currentJob;
		Assert.Same(item.job, job);
		Assert.Equal(JobData.JobState.ACCEPTED, job.jobState);
		Assert.Equal("DrivingMode", Application.loadedLevelName);
	}

	// J7: with a job under way, taking another asks first and names the current job's fine; Yes charges that fine once,
	// cancels the old job and makes the new one current.
	[Fact]
	public void ReplacingTheCurrentJobChargesItsCancelFineOnce()
	{
		MenuManagerMain m = Map(10000);
		JobData old = Job();
		old.AcceptJob();
		DataManager.Instance.playerData.currentJob = old;
		JobListItem item = OpenJobs(m, 0).First(i => i.levelLabel.text == "1");
		TestGame.Click(item.button);
		Click(m.jobsMenu.driveMyselfButton);

		Assert.Equal("Cancel your current job? The fine is 168 $.", m.genericPopup.messageText.text);
		TestGame.Click(m.genericPopup.buttonLeft);

		Assert.Equal(10000 - 168, Money);
		Assert.Equal(JobData.JobState.CANCELED, old.jobState);
		Assert.Same(item.job, DataManager.Instance.playerData.currentJob);
	}

	// J7: new jobs come at once, then not again until the cool-down has passed; the time the menu stays closed counts,
	// read from UnbiasedTime.
	[Fact]
	public void NewJobsOnlyAfterTheCoolDown()
	{
		MenuManagerMain m = Map();
		List<JobData> first = new List<JobData>(CityData.Get(0).availableJobs);
		OpenJobs(m, 0);
		Assert.Equal("New jobs", m.jobsMenu.generateNewJobsLabel.text);

		Click(m.jobsMenu.generateNewJobsButton);
		List<JobData> second = new List<JobData>(CityData.Get(0).availableJobs);
		Assert.Empty(first.Intersect(second));
		Assert.StartsWith("Wait ", m.jobsMenu.generateNewJobsLabel.text);
		Click(m.jobsMenu.generateNewJobsButton);
		Assert.Equal(second, CityData.Get(0).availableJobs);

		TestGame.Click(m.jobsMenu.closeButton);
		DataManager.Instance.playerData.lastNewJobCoolDown -= 9; // closed nine seconds ago
		TestGame.Click(m.cityMenu.jobsButton);
		Click(m.jobsMenu.generateNewJobsButton);
		Assert.Empty(second.Intersect(CityData.Get(0).availableJobs));
	}

	// The rules of a city's jobs: destinations within the level's range, cargo the city has, a level-1 container job in
	// every batch, and once more trailers are owned, a job for the dearest of them and one at the player's level.
	[Fact]
	public void JobsFollowTheCitysCargoThePlayersLevelAndTrailers()
	{
		Map();
		CityData lakeview = CityData.Get(5);
		for (int n = 0; n < 5; n++)
		{
			lakeview.GenerateJobs();
			List<JobData> jobs = lakeview.availableJobs;
			Assert.All(jobs, j => Assert.Equal("Stonebridge", j.destinationCity.name));
			Assert.All(jobs, j => Assert.NotEqual("Furniture", j.cargo.name));
			Assert.All(jobs, j => Assert.InRange(j.experienceLevel, 1, 2));
			Assert.Contains(jobs, j => j.experienceLevel == 1 && j.cargo.trailer_type == "container");
		}

		DataManager.Instance.playerData.level = 3;
		DataManager.Instance.trailers[2].bought = true; // tank
		for (int n = 0; n < 5; n++)
		{
			lakeview.GenerateJobs();
			List<JobData> jobs = lakeview.availableJobs;
			Assert.Contains(jobs, j => j.cargo.trailer_type == "liquid");
			Assert.Contains(jobs, j => j.experienceLevel == 3);
			Assert.All(jobs, j => Assert.InRange(j.experienceLevel, 1, 4));
		}
	}

	// A job above the player's level is refused with a popup; so is one whose trailer the player lacks, and that popup
	// leads to the shop.
	[Fact]
	public void AJobAboveThePlayersLevelOrWithoutItsTrailerIsRefused()
	{
		MenuManagerMain m = Map();
		CityData.Get(0).availableJobs[0] = new JobData(CityData.Get(0), CityData.Get(1), CargoData.Get(2), 10f, 0f, 2, JobData.JobState.NONE);
		TestGame.Click(OpenJobs(m, 0)[0].button);

		Click(m.jobsMenu.driveMyselfButton);
		Assert.Equal("Level 2", m.genericPopup.headlineLabel.text);
		TestGame.Click(m.genericPopup.buttonCenter);

		DataManager.Instance.playerData.level = 2;
		Click(m.jobsMenu.driveMyselfButton);
		Assert.Equal("You need a cooling trailer for this job.", m.genericPopup.messageText.text);
		TestGame.Click(m.genericPopup.buttonCenter);
		Assert.Equal(MenuManager.MenuState.MENU_TRUCKSHOP, m.state);
		Assert.Null(DataManager.Instance.playerData.currentJob);
	}

	// J9: a city with a garage offers no garage to build; a garage in Oakridge costs the build price (10000 for the
	// second garage) and is saved; a second slot costs 5000 and raises its level; selling pays what it offers, half its
	// worth (build price, slot and the hire costs of its drivers, who are dismissed), and removes it; a garage built
	// after selling one that is not the last gets an id of its own.
	[Fact]
	public void BuildAGarageBuyASlotAndSellIt()
	{
		MenuManagerMain m = Map(30000, 3);
		TestGame.Click(m.mapViewer.GetMapCity(CityData.Get(1)).stateUnlocked);
		Assert.True(m.cityMenu.buildGarageButton.gameObject.activeSelf);
		TestGame.Click(m.mapViewer.GetMapCity(CityData.Get(0)).stateUnlocked);
		Assert.False(m.cityMenu.buildGarageButton.gameObject.activeSelf);
		TestGame.Click(m.mapViewer.GetMapCity(CityData.Get(1)).stateUnlocked);
		TestGame.Click(m.cityMenu.buildGarageButton);
		Assert.Equal("Build a garage in Oakridge?", m.popupBuildGarage.buildText.text);
		TestGame.Click(m.popupBuildGarage.buildButton);

		GarageData garage = GarageData.GetByCityData(CityData.Get(1));
		Assert.Equal(20000, Money);
		Assert.Equal(2, Saved("garages"));
		Assert.Equal(MenuManager.MenuState.MENU_CITY_GARAGE, m.state);
		Assert.Equal("Oakridge", m.garageMenu.cityname.text);

		Click(m.garageMenu.garageSlots[1].buySlotButton);
		Assert.Equal(2, garage.level);
		Assert.Equal(15000, Money);

		foreach (DriverData d in DataManager.Instance.drivers.Take(2))
		{
			d.HireDriver(garage);
			m.mapViewer.createDriver(d);
		}
		Click(m.garageMenu.sellButton.GetComponent<GUIButton>());
		Assert.Equal("Sell the garage in Oakridge for 12,500 $?", m.genericPopup.messageText.text);
		TestGame.Click(m.genericPopup.buttonLeft);
		Assert.Equal(27500, Money);
		Assert.False(DataManager.Instance.drivers[1].hired);
		Assert.Null(GarageData.GetByCityData(CityData.Get(1)));
		Assert.Equal(1, Saved("garages"));

		GarageData oakridge = GarageData.BuildGarage(CityData.Get(1));
		GarageData millbrook = GarageData.BuildGarage(CityData.Get(3));
		oakridge.Sell();
		Assert.NotEqual(millbrook.ID, GarageData.BuildGarage(CityData.Get(4)).ID);
	}

	// A second garage needs level 3 and the build price, else a popup says so (the money popup offers the bank); a slot
	// the player cannot pay is refused the same way; the headquarters cannot be sold.
	[Fact]
	public void GaragesNeedTheLevelAndTheMoney()
	{
		MenuManagerMain m = Map(4000, 2);
		TestGame.Click(m.mapViewer.GetMapCity(CityData.Get(1)).stateUnlocked);
		TestGame.Click(m.cityMenu.buildGarageButton);
		Assert.Equal("Level 3 needed", m.genericPopup.headlineLabel.text);
		Assert.Equal("You have 1 garages. Reach level 3 to build more.", m.genericPopup.messageText.text);
		TestGame.Click(m.genericPopup.buttonCenter);

		DataManager.Instance.playerData.level = 3;
		TestGame.Click(m.cityMenu.buildGarageButton);
		Assert.Equal(("Not enough money", "Bank"), (m.genericPopup.headlineLabel.text, m.genericPopup.buttonLeftLabel.text));
		TestGame.Click(m.genericPopup.buttonRight);
		Assert.Single(DataManager.Instance.garages);

		TestGame.Click(m.mapViewer.GetMapCity(CityData.Get(0)).stateUnlocked);
		TestGame.Click(m.cityMenu.garageButton);
		Assert.False(m.garageMenu.sellButton.GetComponent<GUIButton>().enabled);
		Click(m.garageMenu.garageSlots[1].buySlotButton);
		Assert.Equal("Not enough money", m.genericPopup.headlineLabel.text);
		Assert.Equal((1, 4000), (GarageData.GetHeadquarter().level, Money));
	}

	// J10: the hire button of a free garage slot lists the drivers not yet hired; confirming one pays his hire cost (the
	// table's last price for a driver above its levels) and puts him into that garage and onto the map.
	[Fact]
	public void HireADriverIntoAGarage()
	{
		MenuManagerMain m = Map(150000, 3, () => {
			DataManager.Instance.drivers[0].HireDriver(GarageData.GetHeadquarter());
			GarageData.BuildGarage(CityData.Get(1));
		});
		OpenGarage(m, 1);
		TestGame.Click(m.garageMenu.garageSlots[0].hireDriverButton);
		List<DriverSelectItem> items = m.driverSelectMenu.myItems;
		Assert.Equal(new[] { "Anna", "Mike", "Sara", "Jack", "Lucy", "Bill", "Kate", "Ned" }, items.Select(i => i.name.text));

		DriverSelectItem ned = items.Last();
		Assert.Equal("Hire for 100,000 $", ned.hireCost.text);
		TestGame.Click(ned.selectButton);
		Click(m.driverSelectMenu.confirm);
		Assert.Equal("Hire Ned?", m.genericPopup.messageText.text);
		TestGame.Click(m.genericPopup.buttonLeft);

		DriverData driver = DataManager.Instance.drivers[8];
		Assert.Equal(50000, Money);
		Assert.True(driver.hired);
		Assert.Same(CityData.Get(1), driver.Garage.city);
		Assert.NotNull(m.mapViewer.GetMapDriver(driver));
		Assert.Equal(MenuManager.MenuState.MENU_CITY_GARAGE, m.state);
	}

	// A driver dearer than the player's money is refused with the money popup.
	[Fact]
	public void HiringWithTooLittleMoneyShowsThePopup()
	{
		MenuManagerMain m = Map(9999, 3, () => GarageData.BuildGarage(CityData.Get(1)));
		OpenGarage(m, 1);
		TestGame.Click(m.garageMenu.garageSlots[0].hireDriverButton);
		TestGame.Click(m.driverSelectMenu.myItems[2].selectButton); // Mike, 10000
		Click(m.driverSelectMenu.confirm);

		Assert.Equal("Not enough money", m.genericPopup.headlineLabel.text);
		Assert.False(DataManager.Instance.drivers[2].hired);
		Assert.Equal(9999, Money);
	}

	// J12: the shop of a reloaded company lists every truck and trailer, owned ones marked, out-of-reach ones locked;
	// buying the F10, the first truck bought, takes its price, marks it owned (and the cooling trailer, which needs one
	// bought truck, comes within reach) and congratulates; Enter makes it the selected truck.
	[Fact]
	public void BuyATruckAndSelectIt()
	{
		Map(20000, 2);
		MenuManagerMain m = Reopen(0);
		List<TruckTrailerShopListItem_wip> items = OpenShop(m);
		System.Func<string> marks = () => string.Concat(items.Select(i => i.spriteOwned.gameObject.activeSelf ? "o" : i.spriteLocked.gameObject.activeSelf ? "x" : "-"));
		Assert.Equal(new[] { "F8", "F10", "R12", "X16", "container trailer", "cooling trailer", "tank trailer", "log trailer" }, items.Select(i => i.itemType == TruckTrailerShopListItem_wip.ItemType.TRUCK ? i.truckType.text : i.truckBrand.text));
		Assert.Equal("o-xxoxxx", marks());

		Tap(items[1]);
		Assert.Equal(MenuManager.MenuState.MENU_TRUCKSHOP_DETAIL, m.state);
		TestGame.Click(m.truckTrailerDetailMenu.buyButton);
		Assert.Equal("Buy the F10 for 12,000 $?", m.genericPopup.messageText.text);
		TestGame.Click(m.genericPopup.buttonLeft);
		Assert.Equal(8000, Money);
		Assert.True(DataManager.Instance.trucks[1].bought);
		Assert.Equal(2, Saved("trucks"));
		Assert.Equal("New truck", m.genericPopup.headlineLabel.text);
		TestGame.Click(m.genericPopup.buttonCenter);

		TestGame.Click(m.truckTrailerDetailMenu.enterButton);
		Assert.Same(DataManager.Instance.trucks[1], DataManager.Instance.playerData.selectedTruck);
		Assert.True(m.truckTrailerDetailMenu.enterButtonDisabled.gameObject.activeSelf);
		TestGame.Click(m.rateUsPopup.LaterButton); // a bought truck in use: time to ask for a rating
		TestGame.Click(m.actionBar.backButton);
		Assert.Equal("ooxxo-xx", marks());
		Assert.Equal("driven_truck_icon", items[1].spriteOwned.CurrentSprite.name);
	}

	// What the player cannot buy shows its requirement: the money, the level, or the trucks a trailer needs.
	[Fact]
	public void TheShopNamesWhatIsMissing()
	{
		MenuManagerMain m = Map(10000, 2);
		Tap(OpenShop(m)[1]);
		TruckTrailerDetailMenu detail = m.truckTrailerDetailMenu;
		System.Func<string> requirement = () =>
		{
			Assert.False(detail.buyButton.gameObject.activeSelf);
			TestGame.Click(detail.buyButtonDisabled);
			string text = m.genericPopup.headlineLabel.text + ": " + m.genericPopup.messageText.text;
			TestGame.Click(m.genericPopup.buttonCenter.gameObject.activeSelf ? m.genericPopup.buttonCenter : m.genericPopup.buttonRight);
			return text;
		};

		Assert.Equal("Not enough money: You do not have enough money.", requirement());
		TestGame.Click(detail.rightButton);
		Assert.Equal("Level too low: You need level 4 for the R12.", requirement());
		for (int i = 0; i < 3; i++) TestGame.Click(detail.rightButton);
		Assert.Equal("Cooling trailer", detail.vehicleBrand.text);
		Assert.Equal("More trucks needed: Buy 1 more trucks to get the Cooling trailer.", requirement());
		Assert.Equal(10000, Money);
	}

	// J11: a driver's marker opens his menu; cancelling his job charges its fine and leaves him waiting; the arrows show
	// the next driver; dismissing one takes him off the map and out of the company.
	[Fact]
	public void DriverMenuCancelsAJobCyclesAndDismisses()
	{
		DriverData tom = null, anna = null;
		MenuManagerMain m = Map(10000, 3, () => { tom = Hire(0, Job()); anna = Hire(1); });
		DriverMenu menu = m.driversMenu;
		TestGame.Click(m.mapViewer.GetMapDriver(tom).driverButton);
		Assert.Equal(("Tom", "On the road", "Cancel job", "168 $"), (menu.driverName.text, menu.statusName.text, menu.actionLabel.text, menu.actionPriceLabel.text));

		Click(menu.actionButton);
		Assert.Equal("Cancel the job Frankfurt - Oakridge? The fine is 168 $.", m.genericPopup.messageText.text);
		TestGame.Click(m.genericPopup.buttonLeft);
		Assert.Equal((10000 - 168, DriverData.DriverStatus.IDLE), (Money, tom.currentStatus));
		Assert.Null(tom.currentJob);
		Assert.Equal("Waiting", menu.statusName.text);

		TestGame.Click(menu.rightButton);
		Assert.Equal("Anna", menu.driverName.text);
		Assert.Equal("Dismiss", menu.actionRightLabel.text);
		Click(menu.actionRightButton);
		Assert.Equal("Do you really want to dismiss Anna?", m.genericPopup.messageText.text);
		TestGame.Click(m.genericPopup.buttonLeft);
		Assert.False(anna.hired);
		Assert.Null(m.mapViewer.GetMapDriver(anna));
		Assert.Equal(MenuManager.MenuState.MENU_GAME, m.state);
		Assert.Equal(new[] { tom }, DriverData.GetHiredDrivers());
	}

	// J11: after an accident the driver can be repaired (1000 a job level) and drives on, or be sent back to his garage
	// (500), which ends his job.
	[Fact]
	public void ADriverAfterAnAccidentIsRepairedOrSentToTheGarage()
	{
		DriverData tom = null;
		MenuManagerMain m = Map(10000, 3, () => tom = Hire(0, Job()));
		tom.SetDriverStatus(DriverData.DriverStatus.ACCIDENT);
		DriverMenu menu = m.driversMenu;
		TestGame.Click(m.mapViewer.GetMapDriver(tom).driverButton);
		Assert.Equal(("Accident", "Repair", "1,000 $", "Send to garage", "500 $"), (menu.statusName.text, menu.actionLeftLabel.text, menu.actionLeftPriceLabel.text, menu.actionRightLabel.text, menu.actionRightPriceLabel.text));

		Click(menu.actionLeftButton);
		Assert.Equal((9000, DriverData.DriverStatus.BUSY), (Money, tom.currentStatus));
		Assert.Equal("On the road", menu.statusName.text);

		tom.SetDriverStatus(DriverData.DriverStatus.ACCIDENT);
		Click(menu.actionRightButton);
		Assert.Equal("Send Tom back to the garage in Frankfurt?", m.genericPopup.messageText.text);
		TestGame.Click(m.genericPopup.buttonLeft);
		Assert.Equal((8500, DriverData.DriverStatus.IDLE), (Money, tom.currentStatus));
		Assert.Null(tom.currentJob);
		Assert.Equal("Waiting", menu.statusName.text);
	}

	// J8: an idle driver's menu leads to the jobs of his city; the job given to him is driven on the map in real time;
	// while the game is closed he drives on, and once there his menu books his pay and experience.
	[Fact]
	public void ADriverDrivesHisJobAndBringsThePay()
	{
		DriverData tom = null;
		MenuManagerMain m = Map(10000, 3, () => tom = Hire(0));
		CityData.Get(0).availableJobs[0] = Job();
		TestGame.Click(m.mapViewer.GetMapDriver(tom).driverButton);
		Click(m.driversMenu.actionLeftButton); // assign job
		Assert.Equal("Give to Tom", m.jobsMenu.assignToDriverLabel.text);
		TestGame.Click(m.jobsMenu.jobListing.GetComponentsInChildren<JobListItem>()[0].button);
		Click(m.jobsMenu.assignToDriverButton);
		Assert.Equal((DriverData.DriverStatus.BUSY, "Carrying Parcels from Frankfurt to Oakridge. About 11 h left."), (tom.currentStatus, m.driversMenu.statusDescription.text));

		MapDriver marker = m.mapViewer.GetMapDriver(tom);
		Vector2 start = marker.position;
		for (float end = Time.realtimeSinceStartup + 0.5f; Time.realtimeSinceStartup < end; ) TestGame.Frames(1);
		Assert.NotEqual(start, marker.position);
		Assert.Equal(tom.position * MapMenu.MAPSCALE, marker.position);
		Assert.Equal(0.75f, (tom.position.y - 2100f) / (tom.position.x - 1800f), 2); // on the road to the crossing

		m = Reopen(5000);
		tom = DataManager.Instance.drivers[0];
		Assert.Equal(DriverData.DriverStatus.COLLECT_CASH, tom.currentStatus);
		TestGame.Click(m.mapViewer.GetMapDriver(tom).driverButton);
		Assert.Equal(("Collect money", "289 $"), (m.driversMenu.actionLabel.text, m.driversMenu.actionPriceLabel.text));
		Click(m.driversMenu.actionButton);
		Assert.Equal((10000 + 289, 36, DriverData.DriverStatus.IDLE), (Money, tom.experience, tom.currentStatus));
		Assert.Null(tom.currentJob);
	}

	// While the game is closed a driver covers 1.46 road units a second along his route (Frankfurt, a bend at
	// (2400, 2550), the crossing at (3000, 3000)); an accident due on the way stops him there.
	[Fact]
	public void DrivingWhileTheGameIsClosedFollowsTheRoute()
	{
		Map(10000, 3, () => Hire(0, Job()));
		Reopen(600); // 875 units: 125 past the bend
		DriverData tom = DataManager.Instance.drivers[0];
		Assert.Equal(DriverData.DriverStatus.BUSY, tom.currentStatus);
		Assert.InRange(Vector2.Distance(new Vector2(2500, 2625), tom.position), 0f, 3f);

		Reopen(600, 1000);
		tom = DataManager.Instance.drivers[0];
		Assert.Equal(DriverData.DriverStatus.ACCIDENT, tom.currentStatus);
		Assert.InRange(Vector2.Distance(new Vector2(2600, 2700), tom.position), 0f, 0.01f);
	}
}
