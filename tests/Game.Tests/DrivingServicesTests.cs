using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs J28-J34: the services around driving (traffic, terrain, pause, sound, language, analytics, cheats).
public class DrivingServicesTests
{
	// The hits the game sent, as "category/action/label" or "screen:name".
	static List<string> Hits(AnalyticsIntegration analytics)
	{
		return analytics.GAv3.hits.Select(h => h.fields.ContainsKey("screenName") ? "screen:" + h.fields["screenName"]
			: string.Join("/", new[] { "category", "action", "label" }.Where(h.fields.ContainsKey).Select(k => h.fields[k]))).ToList();
	}

	// J31: ambient sound plays on the general channel and effects on the SFX channel, each scaled by its volume setting;
	// moving the effects slider in the settings rescales the playing effects and leaves the rest.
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

		foreach (System.Reflection.FieldInfo f in typeof(MenuSettings).GetFields())
			if (f.FieldType == typeof(tk2dUIItem)) ((tk2dUIItem)f.GetValue(settingsMenu)).gameObject.AddComponent<tk2dSprite>();
		settingsMenu.Open();
		slider.Progress.transform.position = new Vector3(1, 0, 0);
		TestGame.Frames(1);

		Assert.Equal(0.25f, DataManager.Instance.settings.volumeFX, 4);
		Assert.Equal("25%", slider.progressLabel.text);
		Assert.Equal(0.125f, chicken.myAudio.volume, 4);
		Assert.Equal(0.5f, ambient.myAudio.volume, 4);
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
		panel.Activate();
		TestGame.Frames(1);
		return panel;
	}

#if ENABLE_CHEATS
	// J34 (cheat build): the cheat buttons give and take money, give experience up to a level-up and reset the job
	// cool-down.
	[Fact]
	public void CheatWidgetsChangeMoneyLevelAndJobCoolDown()
	{
		CheatMoney money; CheatLevel level; CheatResetNewJobCD coolDown;
		CheatPanel(out money, out level, out coolDown);
		PlayerData player = DataManager.Instance.playerData;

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
	// J34 (default build): the cheat panel removes itself with its widgets.
	[Fact]
	public void CheatPanelRemovesItselfInADefaultBuild()
	{
		CheatMoney money; CheatLevel level; CheatResetNewJobCD coolDown;
		Scene panel = CheatPanel(out money, out level, out coolDown);
		Assert.True(panel.Root == null && money == null);
	}
#endif
}
