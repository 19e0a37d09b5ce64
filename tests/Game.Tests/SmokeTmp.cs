using UnityEngine;
using Xunit;
public class SmokeTmp
{
	[Fact]
	public void MapSceneBuilds()
	{
		TestGame.Reset();
		TestGame.Start();
		Scene s = new Scene("StreetmapViewer");
		s.Get<MapMenu>().gameObject.AddComponent<MapControllerTouch>();
		MenuManagerMain m = s.Get<MenuManagerMain>();
		s.Activate();
		TestGame.Frames(3);
		System.Console.WriteLine("STATE " + m.state + " " + string.Join(",", m.menuStates));
	}
}
