using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	// J1: the first start sets up the tables, services and graphics settings and asks for the title menu; the
	// next start keeps what the player changed.
	[Fact]
	public void FirstStartWritesSettingsOnceAndKeepsChangedSettings()
	{
		TestGame.Reset();
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try { TestGame.Start(); } finally { Console.SetOut(console); }

		Assert.Equal("TitleMenu", Application.loadedLevelName);
		// The cheat warning shows only in a cheat build.
		Assert.Equal(DebugHelper.IsCheatsEnabled, log.ToString().Contains("Cheat Mode"));
		Assert.Equal(6, DataManager.Instance.cities.Count);
		Assert.NotNull(OSServicesManager.Inst.StoreManager);
		Assert.NotNull(OSServicesManager.Inst.ScoreManager);
		string first = File.ReadAllText(TestGame.SettingsFile);
		Assert.Contains("\"initialSetup\":true", first);

		DataManager.Instance.settings.graphicQuality = SettingData.GraphicQuality.High;
		DataManager.Instance.SaveConfigurationSettings();
		TestGame.Reset(false);
		TestGame.Start();

		Assert.Equal(SettingData.GraphicQuality.High, DataManager.Instance.settings.graphicQuality);
		Assert.Contains("\"graphicsHigh\":2", File.ReadAllText(TestGame.SettingsFile));
	}
}
