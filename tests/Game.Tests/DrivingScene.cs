/*
 * Builds a driving scene for tests out of bare objects: it fetches each manager and HUD part
 * through Scene.Get, adds the components, children and renderers their code reaches for, and
 * registers truck and trailer prefabs. Profile must run before the constructor, because the
 * constructor reads the selected truck from DataManager.Instance.playerData. Run comes last: it
 * activates the scene and steps frames.
 */
using UnityEngine;

// The DrivingMode scene as the driving tests need it: game manager, HUD and in-game menus, terrain manager and truck
// spawner, the main camera, the fine display, the road network, flat ground under the whole map and a company area in
// each given city; the selected truck's prefab and the trailer prefabs are registered where the code loads them.
public class DrivingScene
{
	/// <summary>
	/// Every object the constructor builds hangs under this scene's Root.
	/// </summary>
	public readonly Scene Scene = new Scene("Drivingmode");

	public GameManager Game { get { return Scene.Get<GameManager>(); } }
	public GameplayScreen Hud { get { return Scene.Get<GameplayScreen>(); } }
	public MenuManagerIngame Menus { get { return Scene.Get<MenuManagerIngame>(); } }
	/// <summary>
	/// Read through the GameManager singleton rather than through Scene.
	/// </summary>
	public GameObject Truck { get { return GameManager.Instance.Truck; } }
	/// <summary>
	/// A text mesh named "Gear" under the HUD, carrying displayGear, created in the constructor.
	/// </summary>
	public readonly tk2dTextMesh Gear;

	// A profile in slot 1 past the tutorial with its headquarters and truck in the given city; after TestGame.Start.
	public static PlayerData Profile(int city = 0, int money = 10000)
	{
		// The steps run in this order: select slot 1, build the headquarters in the city, create
		// the profile, then set money on p.
		PlayerData p = DataManager.Instance.playerData;
		DataManager.SetCurrentProfile(1);
		GarageData.BuildHeadquarter(CityData.Get(city));
		PlayerData.CreateProfile("Haulers");
		p.money = money;
		return p;
	}

	public DrivingScene(params int[] cities)
	{
		Transform root = Scene.Root.transform;
		// The box is 1 unit tall and centred at y = -0.5, so its top face is at y = 0. Its 40000
		// by 40000 footprint puts ground under every city position.
		GameObject ground = Child(root, "terrain", Vector3.down * 0.5f);
		ground.layer = 9;
		ground.AddComponent<BoxCollider>().size = new Vector3(40000, 1, 40000);

		Scene.Get<IntroductionPopupMenu>();
		Scene.Get<GameManager>();
		MenuManagerIngame menus = Scene.Get<MenuManagerIngame>();
		// The black blend screen and these popup parts only get renderers or sprites added here.
		menus.blackBlendScreen.gameObject.AddComponent<MeshRenderer>();
		IconPopUpMenu icon = menus.iconPopUp;
		foreach (Component c in new Component[] { icon.centerBG, icon.leftBG, icon.rightBG, icon.allCenterBG, icon.allLeftBG, icon.allRightBG,
			menus.controlPopup.buttonArrows, menus.controlPopup.buttonSlider, menus.controlPopup.buttonTilt })
			c.gameObject.AddComponent<tk2dSprite>();
		// The confirm button is moved under the control popup without changing its local position.
		menus.controlPopup.buttonConfirm.transform.SetParent(menus.controlPopup.transform, false);
		GameplayScreen hud = Scene.Get<GameplayScreen>();
		hud.statusInfo = Scene.Get<StatusInfo>().gameObject;
		// The true argument also gathers inactive UI items, so hidden buttons get a ButtonPulsar
		// too.
		foreach (tk2dUIItem item in hud.GetComponentsInChildren<tk2dUIItem>(true)) item.gameObject.AddComponent<ButtonPulsar>();
		foreach (Component c in new Component[] { hud.accidentMeter, hud.gpsController, hud.tempomat, hud.steeringSlider })
			c.gameObject.AddComponent<ButtonPulsar>();
		// These widgets are reparented directly under the HUD transform, which keeps their local
		// positions.
		foreach (Component c in new Component[] { hud.speedmeter, hud.accidentMeter, hud.gpsController, hud.tempomat, hud.steeringSlider, hud.speedTrapFlash, hud.statusInfo.transform })
			c.transform.SetParent(hud.transform, false);
		// The four buttons get speeds 30, 50, 80 and 100. For example, i = 2 yields "ButtonTempo3"
		// with speed 80.
		hud.tempomat.tempoButtons = new Tempomat.TempomatButton[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject b = Child(hud.tempomat.transform, "ButtonTempo" + (i + 1), Vector3.zero);
			hud.tempomat.tempoButtons[i] = new Tempomat.TempomatButton { button = b.AddComponent<tk2dUIItem>(), buttonSprite = b.AddComponent<tk2dSprite>(),
				text = Child(b.transform, "Text", Vector3.zero).AddComponent<tk2dTextMesh>(), speed = new[] { 30, 50, 80, 100 }[i] };
		}
		hud.jobDestination.transform.SetParent(Child(hud.transform, "JobPanel", Vector3.zero).transform, false);
		Gear = Child(hud.transform, "Gear", Vector3.zero).AddComponent<tk2dTextMesh>();
		Gear.gameObject.AddComponent<displayGear>();
		hud.accidentMeter.foreground.gameObject.AddComponent<Animation>();
		hud.speedTrapFlash.gameObject.AddComponent<MeshRenderer>();
		Scene.Get<FineController>().GetComponent<TimedTextStack>().TextBG = Scene.Get<TextBackgroundResizer>();
		Scene.Get<TerrainManager>();
		Scene.Get<TruckSpawner>();
		Scene.Get<LevelOfDetailManager>();
		Scene.Get<AIManager>();
		CameraController cam = Scene.Get<CameraController>();
		cam.tag = "MainCamera";
		cam.gameObject.AddComponent<Camera>();
		cam.gameObject.AddComponent<CarCameras>();
		// One company area is made per given id. An id given twice makes two areas with the same
		// name.
		foreach (int id in cities) CompanyArea(root, id);

		// The prefab path comes from the profile's selected truck, so it depends on the profile
		// set up beforehand.
		TruckPrefab(DataManager.Instance.playerData.selectedTruck.GetResourcePath());
		// Each trailer's prefab is registered under "Trailers/" plus its prefab name.
		foreach (TrailerData t in DataManager.Instance.trailers) TrailerPrefab("Trailers/" + t.prefab);
	}

	// Wakes the scene and runs frames until the truck stands on the ground.
	public DrivingScene Run(int frames = 30)
	{
		// Returns this, so construction and running can be chained.
		Scene.Activate();
		TestGame.Frames(frames);
		return this;
	}

	static CompanyArea CompanyArea(Transform root, int cityID)
	{
		Vector2 p = CityData.Get(cityID).position;
		// The city's 2D position maps to x and z, with y = 0 on the ground's top face.
		GameObject go = Child(root, "CompanyArea" + cityID, new Vector3(p.x, 0, p.y));
		go.AddComponent<BoxCollider>().isTrigger = true;
		CompanyArea area = go.AddComponent<CompanyArea>();
		area.cityID = cityID;
		Child(go.transform, "TruckMarker", Vector3.zero);
		// The cargo zone sits 20 units along the area's local z axis.
		GameObject zone = Child(go.transform, "CargoZone", new Vector3(0, 0, 20));
		zone.AddComponent<BoxCollider>().isTrigger = true;
		zone.AddComponent<CargoZone>();
		Child(zone.transform, "TrailerMarker", Vector3.zero);
		PositionMarker marker = Child(go.transform, "CargoMarker", Vector3.zero).AddComponent<PositionMarker>();
		marker.marker = Child(marker.transform, "Marker", Vector3.zero);
		return area;
	}

	static void TruckPrefab(string path)
	{
		// Every component is registered on the same path, so together they describe a single truck
		// prefab.
		Scene.Prefab<Rigidbody>(path);
		Scene.Prefab<BoxCollider>(path);
		Scene.Prefab<Drivetrain>(path);
		Scene.Prefab<CarDynamics>(path);
		Scene.Prefab<TruckParts>(path).TruckModel.AddComponent<MeshRenderer>();
		// The markers, sounds and hitch below are parented to this TrailerController's transform.
		Transform t = Scene.Prefab<TrailerController>(path).transform;
		Scene.Prefab<TruckGameLogic>(path);
		PlayerTruck truck = Scene.Prefab<PlayerTruck>(path);
		foreach (Transform p in truck.mExtraTransforms) p.gameObject.AddComponent<TruckSplineObject>();
		truck.mMainPointTransform.gameObject.AddComponent<TruckSplineObject>();
		Scene.Prefab<MobileCarController>(path);
		Scene.Prefab<AccidentDetector>(path);
		Scene.Prefab<RescueTruck>(path);
		Child(t, "LookAtMarker", Vector3.zero);
		Child(t, "BackwardsDriveSound", Vector3.zero).AddComponent<BackwardsBeepSound>();
		Child(t, "AttachTrailerSound", Vector3.zero);
		// The hitch is a trigger 2 units behind that transform.
		GameObject hitch = Child(t, "Hitch", Vector3.back * 2);
		hitch.AddComponent<BoxCollider>().isTrigger = true;
		hitch.AddComponent<TrailerHitch>();
	}

	static void TrailerPrefab(string path)
	{
		Scene.Prefab<Rigidbody>(path);
		Scene.Prefab<AttachableTrailer>(path);
	}

	static GameObject Child(Transform parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		// Passing false keeps the new object's local transform, so the next line's localPosition
		// is relative to the parent.
		go.transform.SetParent(parent, false);
		go.transform.localPosition = localPosition;
		return go;
	}
}
