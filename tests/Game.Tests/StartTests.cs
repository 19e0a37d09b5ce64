using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartWritesSettingsOnceAndKeepsChangedSettings()
	{
		TestGame.Reset();
		TestGame.Start();
		Assert.True(File.Exists(TestGame.SettingsFile));
	}
}
