using System.IO;
using UnityEngine;
using Xunit;

// Jobs J13-J20 on the map screen: settings, credits, main menu, player menu, bank shop, achievements, rate-us, map.
public class MapMenusTests
{
	// A profile past the tutorial with its headquarters in the first city, on the map screen (MENU_GAME).
	static MenuManagerMain Map(bool wipeFiles = true)
	{
		TestGame.Reset(wipeFiles);
		TestGame.Start();
		GarageData.BuildHeadquarter(CityData.Get(0));
		PlayerData.CreateProfile("Acme");
		for (int i = 0; i < DataManager.Instance.SMVTutorialPopUpsCompleted.Count; i++) DataManager.Instance.SMVTutorialPopUpsCompleted[i] = true;
		Scene s = new Scene("StreetmapViewer");
		MapMenu map = s.Get<MapMenu>();
		map.gameObject.AddComponent<MapControllerTouch>();
		MapCity city = Scene.Prefab<MapCity>("Map/City");
		city.stateUnlocked.gameObject.AddComponent<tk2dSprite>();
		map.cityPrefab = city.gameObject;
		map.driverPrefab = Scene.Prefab<MapDriver>("Map/Driver").gameObject;
		MapTruck truck = Scene.Prefab<MapTruck>("Map/Truck");
		truck.truckButton.gameObject.AddComponent<tk2dSprite>();
		map.truckPrefab = truck.gameObject;
		s.Get<DriverSelectMenu>().itemPrefab = Scene.Prefab<DriverSelectItem>("Map/DriverSelectItem").gameObject;
		ActionBar bar = s.Get<ActionBar>();
		bar.driveButton.gameObject.AddComponent<ButtonPulsar>();
		bar.menuButton.gameObject.AddComponent<ButtonPulsar>();
		MenuManagerMain mm = s.Get<MenuManagerMain>();
		s.Get<CloseApplicationOnClick>().gameObject.AddComponent<tk2dUIItem>();
		Sliders(s);
		s.Activate();
		TestGame.Frames(2);
		return mm;
	}

	// The settings page's volume and tilt sliders, each 4 units wide from x -2 to 2, seen through the GUI camera.
	static void Sliders(Scene s)
	{
		MenuSettings menu = s.Get<MenuSettings>();
		foreach (tk2dUIItem item in new[] { menu.steeringArrows, menu.steeringTilt, menu.steeringSlider, menu.graphicsHigh, menu.graphicsMedium,
			menu.graphicsLow, menu.resolutionHigh, menu.resolutionMedium, menu.resolutionLow, menu.speedKm, menu.speedMile })
			item.gameObject.AddComponent<tk2dSprite>();
		Camera cam = s.Get<MapMenu>().UICamera;
		cam.orthographic = true;
		cam.gameObject.tag = "StreetMapGUICam";
		SettingsSliderController volume = s.Get<SettingsSliderController>();
		volume.transform.SetParent(menu.transform, false);
		Limit(volume.Bar, "bounds_left", -2);
		Limit(volume.Bar, "bounds_right", 2);
		volume.Bar.gameObject.AddComponent<tk2dUIItem>();
		TiltSensitivitySlider tilt = s.Get<TiltSensitivitySlider>();
		tilt.transform.SetParent(menu.transform, false);
		tilt.leftLimit.position = new Vector3(-2, 0, 0);
		tilt.rightLimit.position = new Vector3(2, 0, 0);
		tilt.bgCollider.gameObject.AddComponent<BoxCollider>();
	}

	static void Limit(Transform bar, string name, float x)
	{
		Transform t = new GameObject(name).transform;
		t.SetParent(bar, false);
		t.position = new Vector3(x, 0, 0);
	}

	// A finger on the screen where the GUI camera shows world x.
	static void Finger(MenuManagerMain mm, float x)
	{
		Input.Touches.Clear();
		Vector3 p = mm.mapViewer.UICamera.WorldToScreenPoint(new Vector3(x, 0, 0));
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
		Finger(mm, 0);
		TestGame.Click(volume.Bar.GetComponent<tk2dUIItem>());
		TiltSensitivitySlider tilt = menu.GetComponentInChildren<TiltSensitivitySlider>();
		tilt.OnFingerDown();
		Finger(mm, 0);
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
		Finger(mm, -5);
		TestGame.Click(volume.Bar.GetComponent<tk2dUIItem>());
		tilt.OnFingerDown();
		Finger(mm, 5);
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
}
