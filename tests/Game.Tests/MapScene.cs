/*
 * Builds the map screen's test scene: each menu is made and wired by Scene, then given its
 * prefabs, its drag-scroll list, a TruckInfo group for the truck figures and three garage slots.
 * After that the scene is activated and run for two frames before it is returned.
 */
using UnityEngine;

// The map screen's scene (StreetmapViewer): the menu manager with its menus, the map with its marker prefabs.
public static class MapScene
{
	public static Scene Build()
	{
		Scene s = new Scene("StreetmapViewer");
		MapMenu map = s.Get<MapMenu>();
		map.UICamera.tag = "MainCamera";
		// Scene.Prefab leaves a prefab's fields of game types empty.
		map.cityPrefab = Scene.Prefab<MapCity>("Map/City").gameObject;
		map.driverPrefab = Scene.Prefab<MapDriver>("Map/Driver").gameObject;
		map.truckPrefab = Scene.Prefab<MapTruck>("Map/Truck").gameObject;
		s.Get<DriverSelectMenu>().itemPrefab = Scene.Prefab<DriverSelectItem>("Map/DriverSelectItem").gameObject;
		s.Get<JobsMenu>().listItem = Scene.Prefab<JobListItem>("Map/JobListItem").gameObject;
		TruckTrailerShopMenu_wip shop = s.Get<TruckTrailerShopMenu_wip>();
		shop.itemPrefab = Scene.Prefab<TruckTrailerShopListItem_wip>("Map/ShopItem").gameObject;
		s.Add<tk2dUIDragScrollItem>(shop.itemContainer.gameObject); // the list scrolls
		TruckTrailerDetailMenu detail = s.Get<TruckTrailerDetailMenu>();
		GameObject truckInfo = new GameObject("TruckInfo"); // the truck figures, hidden for a trailer
		truckInfo.transform.SetParent(detail.transform, false);
		detail.truckPower.transform.SetParent(truckInfo.transform, false);
		GarageMenu garage = s.Get<GarageMenu>();
		garage.garageSlots = new GarageDriverSlot[3]; // one slot per garage level
		for (int i = 0; i < 3; i++)
		{
			GameObject slot = new GameObject("Slot" + i);
			slot.transform.SetParent(garage.transform, false);
			// Add wires the slot, so its three buttons exist as objects before ButtonPulsar goes
			// on them.
			GarageDriverSlot g = garage.garageSlots[i] = s.Add<GarageDriverSlot>(slot);
			foreach (Component button in new Component[] { g.buySlotButton, g.hireDriverButton, g.showDriverButton }) s.Add<ButtonPulsar>(button.gameObject);
		}
		// Made last, its menu fields resolve to the menus already shared in the scene.
		s.Get<MenuManagerMain>();
		s.Activate();
		// Start runs only on the frame after activation.
		TestGame.Frames(2);
		return s;
	}
}
