using System.IO;
using MiniJSON;
using UnityEngine;
using Xunit;
using State = MenuManager.MenuState;

public class TitleMenuTests
{
	// The title screen's scene (TitleMenu, no menu manager): MenuTitle with three profile slots, each a button and a delete
	// button sending their clicks to it, the name input, the popup, the loading screen and the terms screen.
	static MenuTitle Title()
	{
		Scene s = new Scene("TitleMenu");
		MenuTitle title = s.Get<MenuTitle>();
		title.gameObject.SetActive(true);
		title.profileButtons = new MenuTitle.ProfileButton[3];
		for (int i = 0; i < 3; i++)
			title.profileButtons[i] = new MenuTitle.ProfileButton { Button = Slot(s, title, i + 1, "OnClickStartGame"), DeleteButton = Slot(s, title, i + 1, "OnClickDeleteGame") };
		Send(title.InputProfileName.GetComponent<TitleMenuInputField>().acceptButton, title, "OnClickAccept");
		s.Activate();
		TestGame.Frames(1);
		return title;
	}

	static ProfileID Slot(Scene s, MenuTitle title, int number, string method)
	{
		GameObject go = new GameObject(method + number);
		go.transform.SetParent(title.transform, false);
		Send(s.Add<tk2dUIItem>(go), title, method);
		ProfileID id = s.Add<ProfileID>(go);
		id.ProfileNumber = number;
		return id;
	}

	static void Send(tk2dUIItem item, MenuTitle title, string method)
	{
		item.sendMessageTarget = title.gameObject;
		item.SendMessageOnClickMethodName = method;
	}

	// A profile as the game saves it in a slot: headquarters in the second city, a garage with a hired driver in the
	// fourth, some money and a level.
	static void SaveProfile(int slot, string name)
	{
		DataManager.SetCurrentProfile(slot);
		PlayerData p = DataManager.Instance.playerData;
		p.name = name;
		p.money = 12345;
		p.level = 4;
		GarageData.BuildHeadquarter(CityData.Get(1));
		PlayerData.CreateProfile(name + " Haulage");
		CityData.Get(3).unlocked = true;
		DataManager.Instance.drivers[2].HireDriver(GarageData.BuildGarage(CityData.Get(3)));
		DataManager.Instance.SaveCurrentGame();
	}

	static string SaveFile(int slot) { return Path.Combine(TestGame.DataPath, "savegame_" + slot + ".save"); }

	// Rewrites one top-level entry of a save file.
	static void EditSave(string file, string key, object value)
	{
		JSONDict<string, object> d = (JSONDict<string, object>)Json.Deserialize(File.ReadAllText(file));
		d[key] = value;
		File.WriteAllText(file, Json.Serialize(d));
	}

	static JSONDict<string, object> SavedPlayer(string file)
	{
		JSONDict<string, object> d = (JSONDict<string, object>)Json.Deserialize(File.ReadAllText(file));
		return (JSONDict<string, object>)d["player"];
	}

	static int SavedMoney(string file) { return SavedPlayer(file).GetInt("money"); }

	static tk2dUIItem Item(Component c) { return c.GetComponent<tk2dUIItem>(); }

	// J5: on a first start the terms screen covers the title menu; accepting it closes it, and a profile slot then
	// opens the name input.
	[Fact]
	public void TermsScreenShowsWithoutProfileAndAcceptingLeavesTheSlotsUsable()
	{
		TestGame.Reset();
		TestGame.Start();
		MenuTitle title = Title();
		MenuLicense license = title.menuLicense;

		Assert.True(license.gameObject.activeInHierarchy);
		Assert.Equal("Terms of use", license.titleText.text);
		TestGame.Click(license.acceptButton);
		Assert.False(license.gameObject.activeInHierarchy);

		Assert.Equal("New game", title.profileButtons[0].Button.GetComponent<tk2dTextMesh>().text);
		TestGame.Click(Item(title.profileButtons[0].Button));
		Assert.True(title.InputProfileName.activeInHierarchy);
		Assert.False(title.profileButtons[1].Button.gameObject.activeInHierarchy);
	}

	// J2: New Game on an empty slot asks for a name; without one the popup says so and nothing starts; with one the
	// profile gets the name, the tutorial starts and the driving level is loaded.
	[Fact]
	public void NewGameAsksForANameAndStartsTheTutorialInTheDrivingLevel()
	{
		TestGame.Reset();
		TestGame.Start();
		DataManager.Instance.settings.graphicQuality = SettingData.GraphicQuality.High; // no graphics advice on any machine
		MenuTitle title = Title();
		TestGame.Click(Item(title.profileButtons[1].Button));
		TitleMenuInputField field = title.InputProfileName.GetComponent<TitleMenuInputField>();

		TestGame.Click(field.acceptButton);
		Assert.True(title.genericPopup.gameObject.activeInHierarchy);
		Assert.Equal("Name missing", title.genericPopup.headlineLabel.text);
		TestGame.Click(title.genericPopup.buttonCenter);
		Assert.False(title.genericPopup.gameObject.activeInHierarchy);
		Assert.Null(DataManager.Instance.playerData.currentJob);

		title.InputProfileName.GetComponent<tk2dUITextInput>().Text = "Anna";
		TestGame.Click(field.acceptButton);
		TestGame.Frames(2);

		Assert.Equal("Anna", DataManager.Instance.playerData.name);
		Assert.Equal(PlayerData.TutorialState.TUTORIAL, DataManager.Instance.playerData.tutorialState);
		Assert.NotNull(DataManager.Instance.playerData.currentJob);
		Assert.Equal("DrivingMode", Application.loadedLevelName);
	}

	// J3: a slot with a save shows its name (and no terms screen); choosing it brings the saved company back and loads
	// the map.
	[Fact]
	public void ResumingASlotLoadsItsSave()
	{
		TestGame.Reset();
		TestGame.Start();
		SaveProfile(2, "Bert");
		TestGame.Reset(false);
		TestGame.Start();
		MenuTitle title = Title();

		Assert.False(title.menuLicense.gameObject.activeInHierarchy);
		Assert.Equal("Bert", title.profileButtons[1].Button.GetComponent<tk2dTextMesh>().text);
		TestGame.Click(Item(title.profileButtons[1].Button));
		TestGame.Frames(2);

		PlayerData p = DataManager.Instance.playerData;
		Assert.Equal(("Bert", 12345, 4, "Bert Haulage"), (p.name, p.money, p.level, p.company));
		Assert.Same(CityData.Get(1), p.headquarter.city);
		Assert.True(CityData.Get(3).unlocked);
		Assert.Equal(2, DataManager.Instance.garages.Count);
		Assert.True(DataManager.Instance.drivers[2].hired);
		Assert.Same(CityData.Get(3), DataManager.Instance.drivers[2].Garage.city);
		Assert.Equal("AppStart", Application.loadedLevelName);
	}

	// J3: a save whose name shows but which does not load (written by another version) sends the player back to the
	// title menu instead of the map.
	[Fact]
	public void ASaveThatCannotBeLoadedLeadsBackToTheTitleMenu()
	{
		TestGame.Reset();
		TestGame.Start();
		SaveProfile(1, "Cleo");
		EditSave(SaveFile(1), "version", 5.0);
		TestGame.Reset(false);
		TestGame.Start();
		MenuTitle title = Title();

		Assert.Equal("Cleo", title.profileButtons[0].Button.GetComponent<tk2dTextMesh>().text);
		TestGame.Click(Item(title.profileButtons[0].Button));
		TestGame.Frames(2);

		Assert.True(title.loaderGO == null); // the scene was left
		Assert.Equal("TitleMenu", Application.loadedLevelName);
		Assert.Null(Object.FindObjectOfType<ProfileLoader>());
	}

	// J4: the delete button asks with the profile's name; No keeps the save, Yes removes it and its backup and the slot
	// offers a new game again.
	[Fact]
	public void DeletingAProfileAsksFirstAndRemovesSaveAndBackup()
	{
		TestGame.Reset();
		TestGame.Start();
		SaveProfile(3, "Dora");
		DataManager.Instance.BackUpSaveGame();
		TestGame.Reset(false);
		TestGame.Start();
		MenuTitle title = Title();
		MenuTitle.ProfileButton slot = title.profileButtons[2];

		TestGame.Click(Item(slot.DeleteButton));
		Assert.Equal("Delete the profile Dora?", title.genericPopup.messageText.text);
		TestGame.Click(title.genericPopup.buttonRight);
		Assert.False(title.genericPopup.gameObject.activeInHierarchy);
		Assert.True(File.Exists(SaveFile(3)) && File.Exists(SaveFile(3) + "backup"));

		TestGame.Click(Item(slot.DeleteButton));
		TestGame.Click(title.genericPopup.buttonLeft);
		Assert.False(File.Exists(SaveFile(3)) || File.Exists(SaveFile(3) + "backup"));
		Assert.Equal("New game", slot.Button.GetComponent<tk2dTextMesh>().text);
		Assert.False(slot.DeleteButton.gameObject.activeSelf);
	}

	// J21: while the game runs it copies the current slot's save to its backup and later saves the slot again; another
	// slot's save is left as it was.
	[Fact]
	public void TheRunningGameSavesAndBacksUpTheCurrentSlotOnly()
	{
		TestGame.Reset();
		TestGame.Start();
		SaveProfile(1, "Anna");
		string otherSlot = File.ReadAllText(SaveFile(1));
		TestGame.Reset(false);
		TestGame.Start();
		SaveProfile(2, "Bert");
		new GameObject("GameManager").AddComponent<GameManager>();
		Time.timeScale = 60f; // 1.2 seconds of play a frame: backup after 8 minutes, save after 14

		TestGame.Frames(450);
		Assert.Equal(12345, SavedMoney(SaveFile(2) + "backup"));
		DataManager.Instance.playerData.money = 500;
		TestGame.Frames(350);

		Assert.Equal(500, SavedMoney(SaveFile(2)));
		Assert.Equal(12345, SavedMoney(SaveFile(2) + "backup"));
		Assert.Equal(otherSlot, File.ReadAllText(SaveFile(1)));
		Assert.False(File.Exists(SaveFile(1) + "backup"));
	}

	// J21: a broken save is dropped; the slot still shows its name and loads from the backup.
	[Fact]
	public void ABrokenSaveFallsBackToTheBackup()
	{
		TestGame.Reset();
		TestGame.Start();
		SaveProfile(1, "Anna");
		DataManager.Instance.BackUpSaveGame();
		File.WriteAllText(SaveFile(1), "{\"player\":");
		TestGame.Reset(false);
		TestGame.Start();
		MenuTitle title = Title();

		Assert.Equal("Anna", title.profileButtons[0].Button.GetComponent<tk2dTextMesh>().text);
		TestGame.Click(Item(title.profileButtons[0].Button));
		TestGame.Frames(2);

		Assert.Equal(12345, DataManager.Instance.playerData.money);
		Assert.Equal("AppStart", Application.loadedLevelName);
	}

	// J6: back from the driving tutorial the map asks for the headquarters; choosing a city opens the company naming,
	// which refuses an empty name and with a name builds the headquarters there, completes the profile, saves it and
	// opens the map.
	[Fact]
	public void ChoosingHeadquartersAndNamingTheCompanyCompletesTheProfile()
	{
		TestGame.Reset();
		TestGame.Start();
		DataManager.SetCurrentProfile(1);
		PlayerData p = DataManager.Instance.playerData;
		p.name = "Anna";
		p.tutorialState = PlayerData.TutorialState.HEADQUARTER;
		MenuManagerMain menus = MapScene.Build().Get<MenuManagerMain>();
		Assert.Equal(State.MENU_CHOOSE_HEADQUARTER, menus.state);

		TestGame.Click(menus.mapViewer.GetMapCity(CityData.Get(3)).stateUnlocked);
		TestGame.Click(menus.mapInteractionButton.centerButton);
		MenuNewProfile naming = menus.newProfileMenu;
		Assert.Equal(State.MENU_NEW_PROFILE, menus.state);
		Assert.Equal("Headquarters: Millbrook", naming.headquarterText.text);

		TestGame.Click(naming.confirmButton);
		Assert.Equal(State.POPUP_GENERIC, menus.state);
		Assert.Equal("Name missing", menus.genericPopup.headlineLabel.text);
		TestGame.Click(menus.genericPopup.buttonCenter);
		Assert.Null(p.headquarter);

		naming.companyNameInput.Text = "Anna Haulage";
		TestGame.Click(naming.confirmButton);
		Assert.Same(CityData.Get(3), p.headquarter.city);
		Assert.Same(p.headquarter, DataManager.Instance.garages[0]);
		Assert.True(PlayerData.CompletedTutorial);
		Assert.Equal("Anna Haulage", SavedPlayer(SaveFile(1)).GetStr("company"));
		Assert.Equal(State.MENU_GAME, menus.menuStates[0]);
	}

	// J22: back on the map after a delivered job, the job summary shows the route, what the job paid and what was
	// booked, and its button closes it.
	[Fact]
	public void TheMapShowsTheSummaryOfACompletedJob()
	{
		TestGame.Reset();
		TestGame.Start();
		GarageData.BuildHeadquarter(CityData.Get(1));
		PlayerData.CreateProfile("Anna Haulage");
		Notifications.AlreadyDoneWelcomeNotification = true;
		PlayerData p = DataManager.Instance.playerData;
		p.currentJob = new JobData(CityData.Get(1), CityData.Get(3), CargoData.Get(1), 2f, 0.5f, 1, JobData.JobState.ACCEPTED);
		p.currentJob.StartDelivering(true);
		int before = p.money;
		p.currentJob.CompleteJob();

		MenuManagerMain menus = MapScene.Build().Get<MenuManagerMain>();
		JobCompletedPopup summary = menus.jobSummaryPopup;
		Assert.Equal(State.POPUP_JOB_SUMMARY, menus.state);
		Assert.Equal(("Oakridge - Millbrook", "336 $", "1,672 $"), (summary.route.text, summary.payment.text, summary.result.text));
		Assert.Equal(before + 1672, p.money);

		TestGame.Click(summary.closeButton);
		Assert.False(summary.gameObject.activeSelf);
		Assert.Equal(State.MENU_GAME, menus.state);
		Assert.Null(p.currentJob); // the summary ends the job: the map does not show it again
	}
}
