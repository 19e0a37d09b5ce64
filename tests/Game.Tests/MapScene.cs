using UnityEngine;

// The map screen's scene (StreetmapViewer): the menu manager with its menus, the map with its marker prefabs.
public static class MapScene
{
	public static Scene Build()
	{
		Scene s = new Scene("StreetmapViewer");
		MapMenu map = s.Get<MapMenu>();
		map.gameObject.AddComponent<MapControllerTouch>();
		map.cityPrefab = Scene.Prefab<MapCity>("Map/City").gameObject;
		map.driverPrefab = Scene.Prefab<MapDriver>("Map/Driver").gameObject;
		MapTruck truck = Scene.Prefab<MapTruck>("Map/Truck");
		truck.truckButton.gameObject.AddComponent<tk2dSprite>();
		map.truckPrefab = truck.gameObject;
		s.Get<DriverSelectMenu>().itemPrefab = Scene.Prefab<DriverSelectItem>("Map/DriverSelectItem").gameObject;
		s.Get<MenuManagerMain>();
		s.Get<CloseApplicationOnClick>().gameObject.AddComponent<tk2dUIItem>();
		s.Activate();
		TestGame.Frames(2);
		return s;
	}
}
