/*
 * Builds and drives a pannable, zoomable map of the road network. Start configures the Vectrosity
 * street camera and calls CreateMap, which draws every road once per detail level into its own
 * layer and spawns city, hired-driver and player-truck markers; Start must run before any other
 * call, because the layers, marker lists and playerTruck only exist after it. Pan and zoom
 * requests only set target values, and Update eases the real camera position and zoom toward them,
 * then calls updateView to size the camera, choose a detail level and show the matching layer.
 * Route highlights are built as extra per-level layers that are destroyed and rebuilt on every
 * highlight.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

public class MapMenu : MonoBehaviour
{
    public enum LODLevel
    {
        FAR = 0,
        MEDIUM = 1,
        NEAR = 2,
    }

    /// <summary>
    /// Map-unit padding that HighlightJob adds around the two job cities before fitting the camera
    /// to them.
    /// </summary>
    public  const float CLOSE_ELEMENT_DIST = 20.0f;
    /// <summary>
    /// Converts road-node world coordinates to map units: a node at world x 600, z 1200 lands at
    /// map (10, 20).
    /// </summary>
    public static readonly float MAPSCALE = 1.0f / 60.0f;

    public Camera UICamera;
    public Camera UIMapElementsCamera;
    public Camera UICountryNamesCamera;
    public GameObject countryNames;
    public GameObject cityPrefab;
    public GameObject driverPrefab;
    public GameObject truckPrefab;
    public Transform europeMap;
    public tk2dUIItem deselectPlane;
    public float disableCountryNamesZoom = 3.0f;
    public Material streetMaterial;

    [HideInInspector]
    public MapControllerTouch mapController;
    [HideInInspector]
    public bool viewChanged = false;
    [HideInInspector]
    public LODLevel viewLODLevel = LODLevel.FAR;
    [HideInInspector]
    public LODLevel[] streetLODLevels;

    private Camera streetCam;
    private Vector3 streetCamStartPos;
    private Vector3 streetCamPos;
    private Vector3 streetCamTargetPosition;
    private Vector3 panningVelocity = Vector3.zero;
    /// <summary>
    /// Current zoom, which Update eases toward streetCamTargetZoom; the orthographic size is half
    /// the screen height divided by this value.
    /// </summary>
    private float streetCamZoom = 2.0f;
    private float streetCamTargetZoom = 2.0f;
    private float zoomingVelocity;
    private LODLevel currentStreetLOD = LODLevel.FAR;
    /// <summary>
    /// Scales zoom limits and detail thresholds against a 640-pixel-high screen: on a 1280-pixel
    /// screen it is 2, so the zoom range 1.5 to 20 becomes 3 to 40.
    /// </summary>
    private float streetCamZoomFactor = Screen.height / 640.0f;
    /// <summary>
    /// Added on every side of the city bounding box that limits panning; at 0 the camera target
    /// can't leave the area spanned by the cities.
    /// </summary>
    private float mapPadding = 0.0f;
    public MapTruck playerTruck;
    public MapElement selectedElement;
    public MapElement previousElement;
    public MapCity lastCitySelected;
    public MapDriver lastDriverSelected;
    private Transform driversLayer;
    private float maxZoom = 20;
    private float minZoom = 1.5f;

    public List<MapDriver> drivers = new List<MapDriver>();
    private List<MapCity> cities = new List<MapCity>();
    private List<VectorLine> vectorLines = new List<VectorLine>();
    private List<Transform> streetLayers = null;

    public Color streetColorLocked = new Color(135.0f / 255.0f, 135.0f / 255.0f, 135.0f / 255.0f, 1.0f);
    public Color streetColorUnlocked = new Color(149f / 255.0f, 193f / 255.0f, 31f / 255.0f, 1.0f);
    public Color streetColorHighlighted = new Color(230.0f / 255.0f, 135.0f / 255.0f, 23.0f / 255.0f);
    public Color streetColorRoute = new Color(255f / 255.0f, 204f / 255.0f, 0f, 1.0f);
    public Color countryBorderColor = new Color(201.0f / 255.0f, 201.0f / 255.0f, 201.0f / 255.0f, 255f);
    private float countryBorderWidth = 5.0f;

    private Rect mapBounds = new Rect();
    private List<VectorLine> vectorLinesHighlighted = new List<VectorLine>();
    /// <summary>
    /// Null whenever no route is highlighted; updateStreets checks it before toggling the highlight
    /// layers.
    /// </summary>
    private List<Transform> streetLayersHighlighted = null;

    MenuManagerMain _menuManager;

    MapControllerTouch _mapControllerTouch;

    /// <summary>
    /// Set by other code to ask Update to recompute the player's route highlight on the next frame;
    /// updateView clears it after redrawing.
    /// </summary>
    public bool reHighlightPlayerRoute = false;

    /// <summary>
    /// Order matters: the street camera must exist before CreateMap parents it, streetLODLevels
    /// must be filled before CreateMap loops over it, and playerTruck is only available after
    /// CreateMap.
    /// </summary>
    public void Start()
    {
        Debug.LogWarning("################### MapMenu -> Init");

        deselectPlane.OnDown += ClickedDeselect;
        _mapControllerTouch = GetComponent<MapControllerTouch>();

        // Makes Vectrosity create or fetch its line camera, which streetCam then holds.
        VectorLine.SetCamera();

        VectorLine.SetVectorCamDepth(0);

        streetCam = VectorLine.GetCamera();

        streetCam.isOrthoGraphic = true;
        streetCam.orthographicSize = Screen.height / 2f;
        streetCam.clearFlags = CameraClearFlags.SolidColor;
        streetCam.backgroundColor = Color.black;
        // Gives a 10000-unit depth range so layers spread along z (streets, highlights, cities,
        // drivers) all stay visible.
        streetCam.farClipPlane = streetCam.nearClipPlane + 10000;
        //Position of the camera in screen space
        streetCamStartPos = streetCam.transform.position;
        streetCamPos = streetCam.transform.position;
        streetCamTargetPosition = streetCamPos;

        Debug.Log("##### MapMenu street camera name: " + streetCam.gameObject.name);
        InitCountryNameCam();

        streetLODLevels = new LODLevel[] { LODLevel.FAR, LODLevel.MEDIUM, LODLevel.NEAR };

        CreateMap();

        streetCamTargetPosition = playerTruck.position;
        streetCamPos = playerTruck.position;

        // Scaled only here, once; SetCameraZoom clamps against these scaled limits.
        minZoom *= streetCamZoomFactor;
        maxZoom *= streetCamZoomFactor;

        // Sets only the target zoom; Update eases streetCamZoom toward it over the next frames.
        SetCameraZoom(2.5f * streetCamZoomFactor);
        UpdateMap();
        updateView();

        viewChanged = true;
    }

    private void OnEnable()
    {
    }

    /// <summary>
    /// Looks up MenuManagerMain on first use and caches it; returns null if no such object exists.
    /// </summary>
    public MenuManagerMain menuManager
    {
        get
        {
            if (_menuManager == null)
            {
                _menuManager = FindObjectOfType<MenuManagerMain>();
            }
            return _menuManager;
        }
    }

    /// <summary>
    /// Each frame, eases position and zoom toward their targets and redraws only when something
    /// moved or a route refresh was requested.
    /// </summary>
    void Update()
    {
        float deltaTime = CustomTime.Instance.deltaTime;

        viewChanged = false;

        if (streetCamTargetPosition != streetCamPos)
        {
            // SmoothDamp with a 0.03-second smooth time; snapping once within 0.001 makes the two
            // values exactly equal, so this branch, and viewChanged, stop firing once the motion
            // ends.
            streetCamPos = Vector3.SmoothDamp(streetCamPos, streetCamTargetPosition, ref panningVelocity, 0.03f, Mathf.Infinity, deltaTime);
            if (Vector3.Distance(streetCamPos, streetCamTargetPosition) < 0.001f)
            {
                streetCamPos = streetCamTargetPosition;
            }
            viewChanged = true;
        }
        if (streetCamTargetZoom != streetCamZoom)
        {
            streetCamZoom = Mathf.SmoothDamp(streetCamZoom, streetCamTargetZoom, ref zoomingVelocity, 0.03f, Mathf.Infinity, deltaTime);
            if (Mathf.Abs(streetCamTargetZoom - streetCamZoom) < 0.001f)
            {
                streetCamZoom = streetCamTargetZoom;
            }
            viewChanged = true;
        }

        // Compares raw zoom, not zoom divided by streetCamZoomFactor, so at the default threshold
        // of 3 names vanish earlier on taller screens; names are also hidden in the main menu and
        // truck shop states.
        if (currentZoom >= disableCountryNamesZoom || menuManager.state == MenuManager.MenuState.MENU_MAIN_MENU || menuManager.state == MenuManager.MenuState.MENU_TRUCKSHOP || menuManager.state == MenuManager.MenuState.MENU_TRUCKSHOP_DETAIL)
        {
            countryNames.SetActive(false);
        }
        else
        {
            countryNames.SetActive(true);
        }

        if (viewChanged || reHighlightPlayerRoute)
        {
            updateView();
        }
    }

    /// <summary>
    /// Applies the eased position and zoom to the cameras, picks the detail level and refreshes the
    /// visible street layer.
    /// </summary>
    private void updateView()
    {
         //Position of the camera in Map
        streetCam.transform.position = streetCamPos;
        // At zoom 4 on a 720-pixel screen this gives an orthographic size of 90, so 180 map units
        // fill the screen height.
        streetCam.orthographicSize = (Screen.height / 2f) / streetCamZoom;

        UICountryNamesCamera.orthographicSize = streetCam.orthographicSize;

        // Thresholds use zoom normalised by screen height: with a factor of 2 and zoom 5, 5 / 2 =
        // 2.5 selects MEDIUM.
        if (streetCamZoom / streetCamZoomFactor < 1.5f)
        {
            viewLODLevel = LODLevel.FAR;
        }
        else if (streetCamZoom / streetCamZoomFactor < 3.0f)
        {
            viewLODLevel = LODLevel.MEDIUM;
        }
        else
        {
            viewLODLevel = LODLevel.NEAR;
        }

        updateStreets();

        if (reHighlightPlayerRoute)
        {
            UpdatePlayerRouteHighlight();
            reHighlightPlayerRoute = false;
        }
    }
    
    /// <summary>
    /// Activates only the layer, plain and highlighted, that matches viewLODLevel; without
    /// forceUpdate it does nothing unless the level changed since the last call.
    /// </summary>
    private void updateStreets(bool forceUpdate = false)
    {
        //It enables only the active level of detail
        if (forceUpdate || (currentStreetLOD != viewLODLevel ))
        {
            for (int x = 0; x < this.streetLODLevels.Length; ++x)
            {
                if (viewLODLevel == streetLODLevels[x])
                {
                    streetLayers[x].gameObject.SetActive(true);
                    if (streetLayersHighlighted != null)
                        streetLayersHighlighted[x].gameObject.SetActive(true);
                }
                else
                {
                    streetLayers[x].gameObject.SetActive(false);
                    if (streetLayersHighlighted != null)
                        streetLayersHighlighted[x].gameObject.SetActive(false);
                }
            }

            currentStreetLOD = viewLODLevel;
        }
    }



    /// <summary>
    /// Bound to the deselect plane's OnDown in Start, so touching empty map space deselects the
    /// current element.
    /// </summary>
    private void ClickedDeselect()
    {
        if (selectedElement != null)
            selectedElement.Deselect();
    }

    /// <summary>
    /// Builds every map layer once: three street layers, then cities, map bounds, hired drivers and
    /// the player truck. Calling it again would add duplicate layers and markers.
    /// </summary>
    public void CreateMap()
    {
        float time = Time.realtimeSinceStartup;
        Debug.Log("Map Created in: " + ((Time.realtimeSinceStartup - time) * 1000f).ToString("F2") + " ms");
        
        streetLayers = new List<Transform>();
        //Create the layers: Street_FAR -> Street_NEAR
        for (int i = 0; i < streetLODLevels.Length; i++)
        {
            Transform streetLayer;
            streetLayer = new GameObject("Street_" + streetLODLevels[i].ToString()).GetComponent<Transform>();
            streetLayer.parent = transform;
            streetLayers.Add(streetLayer);
            // Passes vectorLines by ref, so the lines of all three detail levels collect in that
            // one list.
            drawStreets(streetLODLevels[i], streetLayer, NTNodeDatabaseManager.Inst.RoadsFetched, streetColorLocked, ref vectorLines);
            // Pushes plain streets to z 0.1, behind the highlighted route at 0.05, which DrawRoute
            // adds later.
            streetLayer.position += new Vector3(0, 0, 0.1f);
        }

        //parent the streetCam to the map
        streetCam.transform.parent = this.transform;

        //Create the Transform GO named "Cities" parented to the map
        Transform cityLayer = new GameObject("Cities").GetComponent<Transform>();
        cityLayer.parent = this.transform;

        createCities(cityLayer);  
        // Panning limits come from city positions only, so drivers or roads beyond the outermost
        // cities cannot be centred.
        mapBounds = calculateBounds(cities.ToArray());
        mapBounds.xMin -= mapPadding;
        mapBounds.xMax += mapPadding;
        mapBounds.yMin -= mapPadding;
        mapBounds.yMax += mapPadding;

        //Create the drivers layer GO
        driversLayer = new GameObject("Drivers").GetComponent<Transform>();
        driversLayer.parent = this.transform;
        foreach (DriverData driver in DriverData.GetHiredDrivers())
        {
            createDriver(driver);
        }

         //Create the player's Truck and parent it under the drivers layer
        playerTruck = ((GameObject)(Instantiate(truckPrefab))).GetComponent<MapTruck>();
        playerTruck.transform.parent = driversLayer;

        playerTruck.Init();
        driversLayer.localPosition = new Vector3(0, 0, -0.3f);
        cityLayer.localPosition = new Vector3(0, 0, 0.2f);
    }

    /// <summary>
    /// Draws the outline of a mesh as border lines that copy the mesh's position, rotation and
    /// world scale, so each outline lines up with the country mesh.
    /// </summary>
    private void CreateCountryBorders(MeshFilter mesh, Transform p)
    {

        Debug.Log("Create border for: " + mesh.gameObject.name + " scale: " + mesh.transform.lossyScale);
        // MeshOutliner.Outline fills the static MeshOutliner.outlines list that the loop below
        // reads.
        MeshOutliner.Outline(mesh.mesh, mesh);

        foreach (List<Vector3> outline in MeshOutliner.outlines)
        {
            // An outline of two points or fewer cannot enclose an area, so it is skipped.
            if (outline.Count <= 2)
            {
                continue;
            }

            VectorLine line = new VectorLine("border", outline.ToArray(), countryBorderColor, streetMaterial, countryBorderWidth, LineType.Discrete);
            line.joins = Joins.None;
            line.vectorObject.name = "Outline_" + mesh.name;
            line.Draw();
            line.vectorObject.transform.position = mesh.transform.position;
            line.vectorObject.transform.rotation = mesh.transform.rotation;
            line.vectorObject.transform.localScale = mesh.transform.lossyScale;
        }
    }

    /// <summary>
    /// Refreshes every marker and adds a marker for each newly hired driver, matching existing
    /// markers by DriverData.Equals so a driver is never added twice.
    /// </summary>
    public void UpdateMap()
    {

        for (int i = 0; i < cities.Count; ++i)
        {
            cities[i].updateElement();
        }

        foreach (DriverData driver in DriverData.GetHiredDrivers())
        {
            if (drivers.Find(x => x.driverData.Equals(driver)) == null)
            {
                createDriver(driver);
            }
        }
        for (int i = 0; i < drivers.Count; ++i)
        {
            drivers[i].updateElement();
        }

        if (playerTruck != null)
            playerTruck.updateElement();
    }

    /// <summary>
    /// Turns a drag in screen pixels into map units by dividing by zoom: a 100-pixel drag at zoom 4
    /// moves the target 25 units. The target moves opposite to the drag, so the map appears to
    /// follow the finger.
    /// </summary>
    public void MoveCamera(Vector2 offset)
    {
        offset /= streetCamZoom;
        
        streetCamTargetPosition -= (Vector3)offset;
        
        // Keeps the target inside the city bounds computed in CreateMap.
        streetCamTargetPosition.x = Mathf.Clamp(streetCamTargetPosition.x, mapBounds.xMin, mapBounds.xMax);
        streetCamTargetPosition.y = Mathf.Clamp(streetCamTargetPosition.y, mapBounds.yMin, mapBounds.yMax);
        // Uses streetCamPos, not the new target, so the visible movement still comes from the
        // easing in Update.
        updateView();
    }

    /// <summary>
    /// Divides current zoom by (1 + step): step 0.25 at zoom 4 gives 3.2, zooming out; a negative
    /// step zooms in, and SetCameraZoom clamps the result to the scaled minZoom and maxZoom.
    /// </summary>
    public void ZoomCamera(float zoomStep)
    {
        float zoom = streetCamZoom / (1f + zoomStep);
        SetCameraZoom(zoom);
    }

    /// <summary>
    /// Gives the street, element and country-name cameras the same viewport so the three layers
    /// stay aligned.
    /// </summary>
    public void SetCameraViewport(Rect viewport)
    {
        UIMapElementsCamera.rect = viewport;
        UICountryNamesCamera.rect = viewport;
        streetCam.rect = viewport;
    }

    public void SetCameraZoom(float zoom)
    {
        if (zoom < minZoom)
        {
            zoom = minZoom;
        }
        if (zoom > maxZoom)
        {
            zoom = maxZoom;
        }
        streetCamTargetZoom = zoom;
    }

    /// <summary>
    /// Subtracts half the screen size from target and adds the result to the start position: on a
    /// 1280×720 screen, target (740, 360) becomes start position plus (100, 0).
    /// </summary>
    public void SetCameraTarget(Vector2 target)
    {
        Vector2 screenCenter = new Vector2(0.5f, 0.5f);
        Vector2 offsetToScreenCenter = new Vector2((target.x - Screen.width * screenCenter.x), (target.y - Screen.height * screenCenter.y));
        streetCamTargetPosition = streetCamStartPos + (Vector3)offsetToScreenCenter;
    }

    public void SetTouchEnabled(bool value)
    {
        if (_mapControllerTouch != null)
            _mapControllerTouch.enabled = value;
    }

    /// <summary>
    /// Fits the camera to the elements' bounding box widened by padding on every side; zoom is
    /// written straight to streetCamTargetZoom, so the minZoom and maxZoom clamps are not applied
    /// here.
    /// </summary>
    public void ZoomToBounds(MapElement[] elements, float padding = 0)
    {
        Rect boundingBox = calculateBounds(elements);
        boundingBox.xMin -= padding;
        boundingBox.xMax += padding;
        boundingBox.yMin -= padding;
        boundingBox.yMax += padding;


        float zoomOrthoSize = CalculateOrthographicSize(boundingBox);
        streetCamTargetZoom = (Screen.height / 2f) / zoomOrthoSize;
        SetCameraTarget(boundingBox.center);

    }

    /// <summary>
    /// Returns the orthographic size that fits the box on whichever axis is tighter. For a 200×50
    /// box at aspect 1.5, width 200 exceeds 50 × 1.5 = 75, so the size is 200 / 1.5 / 2 ≈ 66.7;
    /// ZoomToBounds then turns that into zoom 360 / 66.7 ≈ 5.4 on a 720-pixel screen.
    /// </summary>
    private float CalculateOrthographicSize(Rect boundingBox)
    {
        float initOrthographicSize = UIMapElementsCamera.orthographicSize;

        Vector3 topRight = new Vector3(boundingBox.xMax, boundingBox.yMax, 0.0f);
        Vector3 bottomLeft = new Vector3(boundingBox.xMin, boundingBox.yMin, 0.0f);

        float aspectRatio = UIMapElementsCamera.aspect;
        float targetDiagonalHalf = Mathf.Abs(topRight.x - bottomLeft.x);
        float adjacent = Mathf.Abs(topRight.y - bottomLeft.y) * aspectRatio;

        if (targetDiagonalHalf >= adjacent)
            initOrthographicSize = Mathf.Abs(boundingBox.width) / aspectRatio / 2;
        else
        {
            initOrthographicSize = Mathf.Abs(boundingBox.height) / 2f;
        }


        return initOrthographicSize;
    }

    /// <summary>
    /// Removes how far the street camera has panned since start, converts the result through
    /// UICamera, keeps the input z, and with applyZoom multiplies x and y by the current zoom.
    /// </summary>
    public Vector3 MapPointToScreenPoint(Vector3 point, bool applyZoom = true)
    {
        Vector3 p = point - (streetCam.transform.position - streetCamStartPos);
        Vector3 pos = UICamera.ScreenToWorldPoint(p);
        pos.z = p.z;
        if (applyZoom)
        {
            pos.x *= streetCamZoom;
            pos.y *= streetCamZoom;
        }
        return pos;
    }

    public float currentZoom
    {
        get
        {
            return streetCamZoom;
        }
    }



    public void FocusTruck()
    {
        if (playerTruck != null)
        {
            SetCameraTarget(playerTruck.position);
        }
    }

    /// <summary>
    /// Does nothing if no city marker matches the headquarter city.
    /// </summary>
    public void FocusHeadQuarter()
    {
        MapCity hqMapElement = cities.Find(x => x.cityData == DataManager.Instance.playerData.headquarter.city);
        if (hqMapElement != null)
        {
            SetCameraTarget(hqMapElement.position);
        }
    }

    /// <summary>
    /// Pins both job cities, draws the road route between their nodes in the highlight colour, and
    /// fits the camera to both cities plus CLOSE_ELEMENT_DIST padding.
    /// </summary>
    public void HighlightJob(CityData from, CityData to)
    {
        ClearHighlights();
        MapCity sourceCity = GetMapCity(from);
        sourceCity.SetMapPin(true);
        MapCity destinationCity = GetMapCity(to);
        destinationCity.SetMapPin(true);

        DrawRoute(NTNodeDatabaseManager.Inst.DB.GetNode(from.nodeID), NTNodeDatabaseManager.Inst.DB.GetNode(to.nodeID), streetColorHighlighted);

        float padding = CLOSE_ELEMENT_DIST;
        ZoomToBounds(new MapElement[] { sourceCity, destinationCity }, padding);

    }
    
    /// <summary>
    /// Highlights the path from a road node to a city; if the city has no marker, nothing is pinned
    /// or drawn, though earlier highlights are still cleared.
    /// </summary>
    public void HighlightRoute(int nodeID, CityData dest)
    {
        ClearHighlights();
        {
            MapCity destinationCity = GetMapCity(dest);
            if (destinationCity != null)
            {

                destinationCity.SetMapPin(true);

                DrawRoute(NTNodeDatabaseManager.Inst.DB.GetNode(nodeID), NTNodeDatabaseManager.Inst.DB.GetNode(dest.nodeID), streetColorRoute);
            }
        }
    }

    /// <summary>
    /// Redraws the route the player's truck still has to drive, only while a job is under way and
    /// the game menu is open. Before pickup (ACCEPTED) the route leads to the start city, otherwise
    /// to the destination.
    /// </summary>
    private void UpdatePlayerRouteHighlight()
    {
        PlayerData playerData = DataManager.Instance.playerData;
        JobData currentJob = playerData.currentJob;
        if (currentJob != null && currentJob.jobState != JobData.JobState.COMPLETED && menuManager.state == MenuManager.MenuState.MENU_GAME)
        {
            CityData routeTo = (playerData.currentJob.jobState == JobData.JobState.ACCEPTED ? playerData.currentJob.startCity : playerData.currentJob.destinationCity);
            NTRoadInfo road = NTNodeDatabaseManager.Inst.RoadsFetched[playerData.truckRoadPos.roadIndex];
            // Finds the spline node the truck has already passed on its current road, searching
            // forward or backward according to the lane's direction.
            int nodeIndex = road.spline.GetPassedByNodeIndex(playerData.truckRoadPos.tPosition, road.GetDirection(playerData.truckRoadPos.lane) ? 1 : -1);

            if (road.SplineNodeIndexes.Length == 0)
            {
                ClearHighlights();
                Debug.LogWarning("HighlightRoute: no road nodes found");
                return;
            }

            // Clamps the index into the road's node list: with 5 nodes, an index of 7 becomes 4
            // and -1 becomes 0.
            if (nodeIndex > road.SplineNodeIndexes.Length - 1)
            {
                Debug.LogWarning("HighlightRoute: road node index exceed length");
                nodeIndex = road.SplineNodeIndexes.Length - 1;
            }
            else if (nodeIndex < 0)
            {
                nodeIndex = 0;
                Debug.LogWarning("HighlightRoute: road not index < 0");
            }
            NTNodeInfo roadMarker = road.SplineNodeIndexes[nodeIndex].Second;

            // Starts the route at the passed node, so the highlight begins just behind the truck.
            HighlightRoute(roadMarker.ID, routeTo);
        }
    }

    public void ClearHighlights()
    {
        foreach(MapCity city in cities) {
            city.SetMapPin(false);
        }

        ClearRoute();
    }

    /// <summary>
    /// Replaces any previous highlight with one new layer per detail level, placed slightly in
    /// front of the plain streets.
    /// </summary>
    public void DrawRoute(NTNodeInfo start, NTNodeInfo dest, Color hiLiteColor) {
        ClearRoute();
        NTPathFinder.PathResult pathRes = NTPathFinder.ComputePath(start, dest);
        if (pathRes == null)
        {
            Debug.LogError("Cant draw route - PathResult is null!");
            return;
        }

        NTRoadInfo.NTRoadExit[] routePath = pathRes.Roads;

        List<NTRoadInfo> Roads = new List<NTRoadInfo>();

        foreach (NTRoadInfo.NTRoadExit r in routePath)
        {
            Roads.Add(r.Road);
        }

        streetLayersHighlighted = new List<Transform>();

        for (int i = 0; i < streetLODLevels.Length; i++)
        {
            Transform streetLayer;
            streetLayer = new GameObject("StreetHighlighted_" + streetLODLevels[i].ToString()).GetComponent<Transform>();
            streetLayer.parent = transform;
            streetLayersHighlighted.Add(streetLayer);
            drawRouteStreets(streetLODLevels[i], streetLayer, start, dest, hiLiteColor);
            streetLayer.position += new Vector3(0, 0, 0.05f);
        }

        // Forced because the new highlight layers all start active, while the detail level may not
        // have changed.
        updateStreets(true);
    }

    /// <summary>
    /// Safe to call repeatedly: both lists are nulled after destruction and checked before use.
    /// </summary>
    public void ClearRoute()
    {
        if (vectorLinesHighlighted != null) {
            VectorLine.Destroy(vectorLinesHighlighted);
            vectorLinesHighlighted = null;
        }

        if (streetLayersHighlighted != null) {
            foreach (Transform layer in streetLayersHighlighted) {
                // DestroyImmediate removes the old layers at once, before DrawRoute creates
                // replacements within the same frame.
                DestroyImmediate(layer.gameObject);
            }
            streetLayersHighlighted.Clear();
            streetLayersHighlighted = null;
        }
    }

    /// <summary>
    /// Grows a rectangle from the first element's position to cover all the others. Points (10, 5)
    /// and (-3, 8) give xMin -3, xMax 10, yMin 5, yMax 8; an empty array yields a zero rectangle at
    /// the origin.
    /// </summary>
    private Rect calculateBounds(params MapElement[] elements)
    {
        Rect route = new Rect();
        for (int i = 0; i < elements.Length; ++i)
        {
            MapElement element = elements[i];
            Vector2 mapPosition = element.position;

            if (i == 0)
            {
                route = new Rect(mapPosition.x, mapPosition.y, 0, 0);
                continue;
            }

            if (route.yMin > mapPosition.y)
            {
                route.yMin = mapPosition.y;
            }

            if (route.xMin > mapPosition.x)
            {
                route.xMin = mapPosition.x;
            }

            if (route.yMax < mapPosition.y)
            {
                route.yMax = mapPosition.y;
            }

            if (route.xMax < mapPosition.x)
            {
                route.xMax = mapPosition.x;
            }
        }

        return route;
    }

    private void setCameraToBounds()
    {

    }

    public MapCity GetMapCity(CityData city)
    {
        return cities.Find(x => x.cityData.Equals(city));
    }

    public MapDriver GetMapDriver(DriverData driver)
    {
        return drivers.Find(x => x.driverData.Equals(driver));
    }

    /// <summary>
    /// Returns the unlocked city closest to position, or any city when mustUnlocked is false; the
    /// city whose ID is 2 is never returned, and the result is null when nothing qualifies.
    /// </summary>
    public MapCity GetNearestMapCity(Vector2 position, bool mustUnlocked = true)
    {
        MapCity nearestCity = null;
        foreach (MapCity mapCity in cities)
        {
            if (mustUnlocked == false || mapCity.cityData.unlocked)
            {
                if (nearestCity == null || Vector2.Distance(nearestCity.position, position) > Vector2.Distance(mapCity.position, position))
                {
                    if (mapCity.cityData.ID != 2)
                        nearestCity = mapCity;
                }
            }
        }
        return nearestCity;
    }

    /// <summary>
    /// Each driver within maxDist at or below the closest distance seen so far lowers that
    /// distance, but it is only chosen if its job is COMPLETED, or if it has no job and nothing was
    /// chosen yet. The player's truck wins when it is strictly closer than that distance and within
    /// maxDist.
    /// </summary>
    public MapElement GetNearestMapTruck(Vector2 position, float maxDist = float.MaxValue)
    {
        MapDriver bestElement = null;

        float nearestDist = float.MaxValue;
        foreach (MapDriver mapDriver in drivers)
        {
            float dist = Vector2.Distance(mapDriver.position, position);
            if (dist <= nearestDist && dist < maxDist)
            {
                nearestDist = dist;
                if (mapDriver.driverData.currentJob != null)
                {
                    if (mapDriver.driverData.currentJob.jobState == JobData.JobState.COMPLETED)
                    {
                        bestElement = mapDriver;
                    }
                }
                else
                {
                    if (bestElement == null)
                        bestElement = mapDriver;
                }
            }
        }

        // playerTruck must already exist, which CreateMap ensures.
        float distToPlayer = Vector2.Distance(playerTruck.position, position);
        if (distToPlayer < maxDist && distToPlayer < nearestDist)
        {
            return playerTruck;
        }

        return bestElement;
    }

    private void clearStreets()
    {
        VectorLine.Destroy(vectorLines);
        vectorLines = null;
    }


    /// <summary>
    /// Draws each road as one line in the given layer, thinning its nodes more and drawing it wider
    /// at coarser levels.
    /// </summary>
    private void drawStreets(LODLevel lodLevel, Transform streetLayer, List<NTRoadInfo> ntroads, Color roadColor, ref List<VectorLine> vectorLines)
    {
        if (vectorLines == null) vectorLines = new List<VectorLine>();

        float minDist = 3.0f;
        float roadSize = 5.0f; // default
        switch (lodLevel)
        {
            case LODLevel.NEAR:
                minDist = 0.5f;
                roadSize = 1.0f;
                break;
            case LODLevel.MEDIUM:
                minDist = 1.5f;
                roadSize = 2.0f;
                break;

            case LODLevel.FAR:
                minDist = 2.0f;
                roadSize = 4.0f;
                break;
        }

        // for each road
        foreach (NTRoadInfo road in ntroads)
        {
            List<Color> colors = new List<Color>();
            List<Vector2> points = new List<Vector2>();
            for (int i = 0; i < road.Nodes.Length; ++i)
            {

                NTNodeInfo point = road.Nodes[i];
                Vector2 p = new Vector2(point.position.x, point.position.z) * MAPSCALE;
                // Keeps the first and last node and any node more than minDist from the last kept
                // point. At FAR (minDist 2), nodes at x 0, 1, 2.5, 3, 4 keep 0, 2.5 and 4.
                if (i == 0 || i == road.Nodes.Length - 1 || Vector2.Distance(points[points.Count - 1], p) > minDist)
                {
                    points.Add(p);
                    colors.Add(roadColor);
                }
            }

            // The line is created in streetColorLocked, but SetColors below replaces that with
            // roadColor.
            VectorLine line = new VectorLine("someroad", points.ToArray(), streetColorLocked, streetMaterial, roadSize, LineType.Continuous);
            line.joins = Joins.None;
            line.vectorObject.transform.parent = streetLayer;
            // Dropping the first entry leaves one colour fewer than there are points.
            colors.RemoveAt(0);
            line.SetColors(colors.ToArray());

            line.Draw();
            vectorLines.Add(line);
        }

    }

    /// <summary>
    /// Walks the path's roads in travel order and collects nodes from the start node up to the end
    /// node, drawing each road's part as one highlighted line.
    /// </summary>
    private void drawRouteStreets(LODLevel lodLevel, Transform streetLayer, NTNodeInfo start, NTNodeInfo end, Color hiLiteColor)
    {
        if (vectorLinesHighlighted == null) vectorLinesHighlighted = new List<VectorLine>();

        float minDist = 3.0f;
        float roadSize = 5.0f; // default
        switch (lodLevel)
        {
            case LODLevel.NEAR:
                minDist = 0.5f;
                roadSize = 1.0f;
                break;
            case LODLevel.MEDIUM:
                minDist = 1.5f;
                roadSize = 2.0f;
                break;

            case LODLevel.FAR:
                minDist = 2.0f;
                roadSize = 4.0f;
                break;
        }


        // for each road
        NTPathFinder.PathResult pathRes = NTPathFinder.ComputePath(start, end);
        NTRoadInfo.NTRoadExit[] routePath = pathRes.Roads;
        
        bool highlight = false;
        foreach (NTRoadInfo.NTRoadExit e in routePath)
        {
            List<Color> colors = new List<Color>();
            List<Vector2> points = new List<Vector2>();
            NTRoadInfo road = e.Road;
            // Reverses a copy of the node array for roads travelled against their stored
            // direction, leaving road.Nodes unchanged.
            NTNodeInfo[] nodes = (NTNodeInfo[])road.Nodes.Clone();
            if(!e.Direction)
                System.Array.Reverse(nodes);
            for (int i = 0; i < nodes.Length; ++i)
            {
                
                NTNodeInfo point = nodes[i];
                // Once the start node is found, the flag stays on for every later road, so all
                // nodes from there to the end node are collected.
                if (!highlight && point.ID == start.ID)
                    highlight = true;
                if (highlight)
                {
                    Vector2 p = new Vector2(point.position.x, point.position.z) * MAPSCALE;
                    // Reduce Node Count (Let Points be at least x distance apart
                    if (point.ID == start.ID || point.ID == end.ID || i == 0 || i == road.Nodes.Length - 1 || Vector2.Distance(points[points.Count - 1], p) > minDist)
                    {
                        points.Add(p);
                        colors.Add(hiLiteColor);
                    }
                }
                if (point.ID == end.ID)
                    break;
            }

            // If the first road does not contain the start node, nothing is drawn at all.
            if (!highlight)
                break;

            // A road that contributes fewer than two points stops the whole walk, so later roads
            // stay undrawn.
            if (points.Count < 2)
            {
                Debug.LogWarning("Could not draw road because 2 points missing!");
                break;
            }
        
            VectorLine line = new VectorLine("someroad", points.ToArray(), hiLiteColor, streetMaterial, roadSize, LineType.Continuous);
            line.joins = Joins.None;
            line.vectorObject.transform.parent = streetLayer;
            colors.RemoveAt(0);
            line.SetColors(colors.ToArray());

            line.Draw();
            vectorLinesHighlighted.Add(line);
        }
    }

    /// <summary>
    /// Creates one marker per city in DataManager, parented under the cities layer before Init.
    /// </summary>
    private void createCities(Transform cityLayer)
    {
        foreach (CityData cityData in DataManager.Instance.cities)
        {
            MapCity mapElement = ((GameObject)(Instantiate(cityPrefab))).GetComponent<MapCity>();
            mapElement.transform.parent = cityLayer;
            mapElement.Init(cityData);
            cities.Add(mapElement);
        }
    }
    /// <summary>
    /// Needs driversLayer, which CreateMap creates; calling it earlier leaves the marker
    /// unparented.
    /// </summary>
    public void createDriver(DriverData data)
    {
        MapDriver mapElement = ((GameObject)(Instantiate(driverPrefab))).GetComponent<MapDriver>();
        mapElement.Init(data);
        mapElement.transform.parent = driversLayer;
        drivers.Add(mapElement);
    }

    /// <summary>
    /// Looks up the marker by DriverData.Equals; Destroy removes its object at the end of the
    /// frame.
    /// </summary>
    public void removeDriver(DriverData data)
    {
        MapDriver mapElement = drivers.Find(x => x.driverData.Equals(data));
        drivers.Remove(mapElement);
        Destroy(mapElement.gameObject);
    }


    /// <summary>
    /// Parents the country-name camera to the street camera so names pan with the map, and depth 1
    /// renders it after the street camera at depth 0, drawing names over the streets.
    /// </summary>
    private void InitCountryNameCam()
    {
        UICountryNamesCamera.transform.parent = streetCam.transform;
        UICountryNamesCamera.transform.localPosition = Vector3.zero;
        UICountryNamesCamera.depth = 1;
    }
}
