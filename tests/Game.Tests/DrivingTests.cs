using UnityEngine;
using Xunit;

public class DrivingTests
{
	[Fact]
	public void StartDriving()
	{
		TestGame.Reset();
		TestGame.Start();
		DrivingScene.Profile();
		DrivingScene d = new DrivingScene(0).Run();
		var pt = d.Truck.GetComponent<PlayerTruck>(); System.Console.WriteLine("DBG " + pt.mMainPointData.IsValid + " " + pt.mMainPointData.mCurrentRoad + " " + pt.mMainPointData.mTilePos + " " + (pt.mMainPointData.mTileInfo == null) + " " + pt.mMainPointTransform.position + " " + NTNodeDatabaseManager.Inst.TileInfos.Count);
		Assert.NotNull(d.Truck);
	}
}
