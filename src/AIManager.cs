/*
 * Runs the AI traffic. It keeps a per-road registry of spline objects sorted by T position, keeps
 * a list of roads near the player that can take new cars, and spawns and removes cars on a timer.
 * Tile-load events, Start and the spawn timer call CheckAIRoadIntegrity and then UpdateAIRoad to
 * rebuild mRoadsToSpawn, and SpawnNewCar picks its road from that list. Spline objects register
 * themselves, and LateUpdate re-sorts each populated road list every frame, which the lookup
 * methods rely on. Cars queued by MarkAsNotUsed or DestroyAllCars are destroyed at the start of
 * the next Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIManager : MonoBehaviour
{
    /// <summary>
    /// destroy all cars delegate
    /// </summary>
    public delegate void DestroyAllCarsEvent();

    /// <summary>
    /// Pairs a road with the spline objects currently on it; while the road is in mAIRoadsToSort,
    /// LateUpdate keeps this list in ascending TPosition order.
    /// </summary>
    [System.Serializable]
    public class AIRoadInfo
    {
        public NTRoadInfo Road;
        public List<SplineObject> SplineObjects;

        public AIRoadInfo()
        {
            SplineObjects = new List<SplineObject>();
        }
    }
    /// <summary>
    /// Spawn looks this object up with GameObject.Find, so the name must match the scene object
    /// exactly, and that object has to exist when the manager has no parent.
    /// </summary>
    public static readonly string PARENT_TRANSFORM_NAME = "Drivingmode";//must be full name

    /// <summary>
    /// Top-speed range for new cars on ordinary roads; the public highway pair is used instead on
    /// one-direction roads with more than one lane.
    /// </summary>
    private const float MIN_NEWCAR_MAXSPEED = 12f;
    private const float MAX_NEWCAR_MAXSPEED = 15f;

    public const float MIN_NEWCAR_MAXSPEED_HIGHWAY = 25f;
    public const float MAX_NEWCAR_MAXSPEED_HIGHWAY = 30f;

    protected static AIManager sInst;
    public static bool InstanceAlive { get { return sInst != null; } }
    /// <summary>
    /// Reading Inst creates a manager through Spawn when none exists, so code that runs during
    /// teardown should check InstanceAlive first, which has no side effects.
    /// </summary>
    public static AIManager Inst
    {
        get
        {
            if (sInst == null)
            {
                Spawn();
            }
            return sInst;
        }
    }

    /// <summary>
    /// Only clears the static reference; the GameObject and its component are left untouched.
    /// </summary>
    public static void Destroy() { sInst = null; }

    public static DestroyAllCarsEvent OnDestroyAllCars;

    public bool EnableCarSpawning = true;
    public bool EnableDespawnDistance = true;
    public bool EnableCameraFilter = true;

    /// <summary>
    /// UpdateAIRoad counts how many of a road's nodes lie within NodesEnabledSpawnDistance, and the
    /// road becomes a spawn candidate once this count is reached.
    /// </summary>
    public int MinNodesToSpawn = 1;//NEW variable to DEFINE a MIN nodes to recognize a valid road for traffic (it uses the NodesEnabledSpawnDistance)
    /// <summary>
    /// Squared into maxDist once in Awake, so later changes to this value do not affect
    /// UpdateAIRoad.
    /// </summary>
    public float NodesEnabledSpawnDistance = 200f;
    /// <summary>
    /// SpawnNewCar uses half of this value squared as its outer limit: 200 gives 20000, a radius of
    /// about 141 units.
    /// </summary>
    public float DespawnDistance = 200f;
    public float MinSpawnDistance = 20f;
    /// <summary>
    /// Spawning stops while mAICars holds this many cars or more.
    /// </summary>
    public int TrafficDensity = 25;
    public int mediumTrafficDensity = 10;//Medium Density
    public int highTrafficDensity = 25;//High Density
    /// <summary>
    /// Seconds between spawn attempts; the countdown only runs while the car count is below
    /// TrafficDensity.
    /// </summary>
    public float TrafficSpawnerTime = 5f;
    /// <summary>
    /// Number of random road picks SpawnNewCar makes before it gives up and returns null.
    /// </summary>
    public int MaximumSpawnTries = 3;
    
    public SplineCarAIController[] CarPrefabs;

    public GameObject PlayerGO;

    private float mTimeToNextSpawn;

    private List<SplineCarAIController> mAICars;
    /// <summary>
    /// Cars waiting for removal; Update drains this list before it does any spawning.
    /// </summary>
    private List<SplineCarAIController> mAICarsToDelete;

    /// <summary>
    /// Map editor variables
    /// </summary>
    [HideInInspector]
    public int editor_roadID;

    [HideInInspector]
    public int editor_node;

    [HideInInspector]
    public bool editor_directionForward = true;

    /// <summary>
    /// Keyed by NTRoadInfo.Index, so every road index used by a spline object must be a key here.
    /// </summary>
    private Dictionary<int, AIRoadInfo> mAIRoadInfo;
    /// <summary>
    /// Holds each road that has at least one registered object, with no repeats; LateUpdate
    /// re-sorts all of them every frame.
    /// </summary>
    private List<AIRoadInfo> mAIRoadsToSort;//Avoid the repite roads in duplicate loops in OnTilePostLoad in function AIManager

    public List<SplineCarAIController> CarList { get { return mAICars; } }
    public List<SplineCarAIController> CarsToDestroyList { get { return mAICarsToDelete; } }
    public Dictionary<int, AIRoadInfo> RoadsInfo { get { return mAIRoadInfo; } }

    /// <summary>
    /// When spawning is disabled the manager deactivates itself; tile events are only subscribed in
    /// play mode, which mirrors the guard in OnDisable.
    /// </summary>
    private void OnEnable()
    {
        if (!EnableCarSpawning)
        {
            gameObject.SetActive(false);
            return;
        }
        if (Application.isPlaying)
        {
            TerrainManager.OnTilePostLoad += OnTilePostLoad;
            TerrainManager.OnTilePostUnload += OnTilePostUnload;
        }
        
    }
    private void OnDisable()
    {
        if (Application.isPlaying)
        {
            TerrainManager.OnTilePostLoad -= OnTilePostLoad;
            TerrainManager.OnTilePostUnload -= OnTilePostUnload;
        }        
    }
    /// <summary>
    /// Reuses a scene object named "AIManager" or creates one; AddComponent runs Awake, which also
    /// assigns sInst.
    /// </summary>
    public static AIManager Spawn()
    {
        if (sInst == null)
        {
            GameObject managerGO = GameObject.Find("AIManager");
            if (managerGO == null)
            {
                managerGO = new GameObject("AIManager");
                sInst = managerGO.AddComponent<AIManager>();
            }
            else
            {
                sInst = managerGO.GetComponent<AIManager>();
            }

            // A manager without a parent is moved under the PARENT_TRANSFORM_NAME object.
            if (managerGO.transform.parent == null)
            {
                managerGO.transform.parent = GameObject.Find(PARENT_TRANSFORM_NAME).transform;
            }
        }
        return sInst;
    }
    /// <summary>
    /// Runs before Start and the first Update, so the lists exist before the tile callbacks or
    /// spawning use them.
    /// </summary>
    private void Awake()
    {
        sInst = this;
        
        // Squared once so UpdateAIRoad can compare it against sqrMagnitude without a square root:
        // 200 gives 40000.
        maxDist = NodesEnabledSpawnDistance * NodesEnabledSpawnDistance;

        mAICars = new List<SplineCarAIController>();
        mAICarsToDelete = new List<SplineCarAIController>();
        mRoadsToSpawn = new List<AIRoadInfo>();
    }

    /// <summary>
    /// Adds the object to its road's list and marks that road for sorting; the list is only
    /// reordered in the next LateUpdate.
    /// </summary>
    public void RegisterSplineObject(SplineObject _so)
    {
        if (Application.isPlaying)
        {
            CheckAIRoadIntegrity();

            AIRoadInfo roadInfo = mAIRoadInfo[_so.Road.Index];
            roadInfo.SplineObjects.Add(_so);
            if (!mAIRoadsToSort.Contains(roadInfo))
            {
                mAIRoadsToSort.Add(roadInfo);
            }
        }
    }
    /// <summary>
    /// Moves the object from the list of road _previousIndex to the list of its current road. A
    /// road whose list becomes empty stops being sorted; if both indexes are the same, the object
    /// is removed and then added back.
    /// </summary>
    public void UpdateSplineObject(SplineObject _so, int _previousIndex)
    {
        if (Application.isPlaying)
        {
            CheckAIRoadIntegrity();

            AIRoadInfo previousInfo = mAIRoadInfo[_previousIndex];
            AIRoadInfo currentInfo = mAIRoadInfo[_so.Road.Index];
            previousInfo.SplineObjects.Remove(_so);
            if (previousInfo.SplineObjects.Count == 0)
            {
                mAIRoadsToSort.Remove(previousInfo);
            }
            currentInfo.SplineObjects.Add(_so);
            if (!mAIRoadsToSort.Contains(currentInfo))
            {
                mAIRoadsToSort.Add(currentInfo);
            }
        }
    }
    /// <summary>
    /// Skips objects that have no road; when the road's list becomes empty, the road is dropped
    /// from the sort list.
    /// </summary>
    public void UnRegisterSplineObject(SplineObject _so)
    {
        if (Application.isPlaying && _so != null && _so.Road!=null)
        {
            AIRoadInfo info = mAIRoadInfo[_so.Road.Index];
            info.SplineObjects.Remove(_so);
            if (info.SplineObjects.Count == 0)
            {
                mAIRoadsToSort.Remove(info);
            }
           
        }
    }
    
    /// <summary>
    /// Runs the first road scan directly, since no tile event may arrive before the first spawn.
    /// </summary>
    void Start()
    {
        if (!EnableCarSpawning)
        {
            gameObject.SetActive(false);
            return;
        }
        // Passes a null tile, which OnTilePostLoad ignores; the scan only happens when PlayerGO is
        // set.
        OnTilePostLoad(null);

        mTimeToNextSpawn = TrafficSpawnerTime;
    }

    void Update()
    {
        if (!EnableCarSpawning)
        {
            gameObject.SetActive(false);
            return;
        }
        if (PlayerGO == null)
        {
            return;
        }

        // Each pass removes the head entry from both lists, so the loop always ends; entries whose
        // car is already destroyed are discarded without further calls.
        while (mAICarsToDelete.Count > 0)
        {
            SplineCarAIController car = mAICarsToDelete[0];
            mAICars.Remove(car);
            mAICarsToDelete.Remove(car);
            if (car != null)
            {
                car.DestroyDetectionSafe();
            }
        }
        if (mRoadsToSpawn != null && mAICars.Count < TrafficDensity)
        {
            mTimeToNextSpawn -= Time.deltaTime;
            if (mTimeToNextSpawn < 0f)
            {
                CheckAIRoadIntegrity();
                UpdateAIRoad();
                
                // The timer is reset before SpawnNewCar runs, so a failed attempt still waits a
                // full TrafficSpawnerTime before the next try.
                mTimeToNextSpawn = TrafficSpawnerTime;
                SpawnNewCar();
            }
        }
    }

    /// <summary>
    /// Sorts every populated road ascending by TPosition; GetNextSplineObjectIndex scans assume
    /// this order.
    /// </summary>
    void LateUpdate()
    {
        if(mAIRoadsToSort!=null)
        {
            foreach(AIRoadInfo info in mAIRoadsToSort)
            {
                info.SplineObjects.Sort((x, y) => x.TPosition.CompareTo(y.TPosition));
            }
        }
    }
    /// <summary>
    /// Builds the road map lazily from the node database when it is null or empty, with one entry
    /// per road keyed by Index. If the database returns no roads, the map is rebuilt on every call.
    /// </summary>
    protected void CheckAIRoadIntegrity()
    {
        if (mAIRoadInfo == null || mAIRoadInfo.Count == 0)
        {
            mAIRoadInfo = new Dictionary<int, AIRoadInfo>();
            foreach (NTRoadInfo road in NTNodeDatabaseManager.Inst.RoadsFetched)
            {
                AIRoadInfo info = new AIRoadInfo();
                info.Road = road;
                info.SplineObjects = new List<SplineObject>();
                mAIRoadInfo[road.Index] = info;
            }
        }
       
        if(mAIRoadsToSort == null)
        {
            mAIRoadsToSort = new List<AIRoadInfo>(); 
        }
    }
    protected void UpdateAIRoadInfo()
    {
        CheckAIRoadIntegrity();
    }

    /// <summary>
    /// Returns null for an unknown road or an out-of-range index, including the -1 that the index
    /// searches return when nothing matches.
    /// </summary>
    public SplineObject GetSplineObjectAt(int _roadIndex, int _index)
    {
        if (mAIRoadInfo != null && mAIRoadInfo.ContainsKey(_roadIndex) && _index > -1 && _index < mAIRoadInfo[_roadIndex].SplineObjects.Count)
        {
            return mAIRoadInfo[_roadIndex].SplineObjects[_index];
        }
        return null;
    }
    /// <summary>
    /// Scans in the direction of travel and returns the nearest object strictly past _pos. For
    /// example, with TPositions 0.1, 0.4 and 0.7 and _pos 0.5, a positive _dir gives index 2, a
    /// zero or negative _dir gives index 1, and -1 means nothing lies ahead.
    /// </summary>
    public int GetNextSplineObjectIndex(int _roadIndex, float _pos, float _dir)
    {
        if (mAIRoadInfo == null)
        {
            return -1;
        }
        AIRoadInfo info = mAIRoadInfo[_roadIndex];
        if (info == null)
        {
            return -1;
        }
        List<SplineObject> sorted = info.SplineObjects;

        if (_dir > 0f)
        {
            for (int i = 0; i < sorted.Count; i++)
            {
                if (sorted[i].TPosition > _pos)
                {
                    return i;
                }
            }
        }
        else
        {
            for (int i = sorted.Count - 1; i >= 0; i--)
            {
                if (sorted[i].TPosition < _pos)
                {
                    return i;
                }
            }
        }
        return -1;
    }
    /// <summary>
    /// Works like GetNextSplineObjectIndex but only matches Car or Player objects whose raw Lane
    /// equals _lane; the returned index still refers to the full sorted list.
    /// </summary>
    public int GetNextSplineObjectIndex_CarOnLane(int _roadIndex, float _pos, float _dir, int _lane)
    {
        if (mAIRoadInfo == null)
        {
            return -1;
        }
        AIRoadInfo info = mAIRoadInfo[_roadIndex];
        if (info == null)
        {
            return -1;
        }
        List<SplineObject> sorted = info.SplineObjects;
        if (_dir > 0f)
        {
            for (int i = 0; i < sorted.Count; i++)
            {
                if (sorted[i].SOType == SplineObjectType.Car || sorted[i].SOType == SplineObjectType.Player)
                {
                    if (sorted[i].Lane == _lane && sorted[i].TPosition > _pos)
                    {
                        return i;
                    }
                }
            }
        }
        else
        {
            for (int i = sorted.Count - 1; i >= 0; i--)
            {
                if (sorted[i].SOType == SplineObjectType.Car || sorted[i].SOType == SplineObjectType.Player)
                {
                    if (sorted[i].Lane == _lane && sorted[i].TPosition < _pos)
                    {
                        return i;
                    }
                }
            }
        }
        return -1;
    }
    public SplineObject GetNextSplineObject(int _roadIndex, float _pos, float _dir)
    {
        return GetSplineObjectAt(_roadIndex, GetNextSplineObjectIndex(_roadIndex, _pos, _dir));
    }
    /// <summary>
    /// Swaps the bounds when they are given in reverse; both ends are inclusive.
    /// </summary>
    public SplineObject[] GetObjectsBetween(int _roadIndex, float _tMin, float _tMax)
    {
        if (_tMin > _tMax)
        {
            float swap = _tMin;
            _tMin = _tMax;
            _tMax = swap;
        }
        AIRoadInfo info = mAIRoadInfo[_roadIndex];
        return info.SplineObjects.FindAll(x => (x.TPosition >= _tMin && x.TPosition <= _tMax)).ToArray();
    }


    /// <summary>
    /// Rescans the candidate roads after each tile load, but only once a player exists, because
    /// UpdateAIRoad reads PlayerGO.
    /// </summary>
    private void OnTilePostLoad(TerrainTile _tt)
    {
        if (PlayerGO != null)
        {
            CheckAIRoadIntegrity();
            UpdateAIRoad();
        }
    }
    /// <summary>
    /// Roads near the player that SpawnNewCar can pick from; it is cleared and refilled by each
    /// UpdateAIRoad call.
    /// </summary>
    List<AIRoadInfo> mRoadsToSpawn;
    float maxDist;
    /// <summary>
    /// A road qualifies when it has exits at either end, more than three nodes, a spline longer
    /// than 20, and at least MinNodesToSpawn nodes within NodesEnabledSpawnDistance of the player.
    /// The node loop stops at the first match, so each road is added once.
    /// </summary>
    void UpdateAIRoad()
    {
        mRoadsToSpawn.Clear();
        
        Vector3 playerPos = PlayerGO.transform.position; 
        Dictionary<int,AIRoadInfo>.ValueCollection col = mAIRoadInfo.Values;
        int[] keys = new int[mAIRoadInfo.Keys.Count];
        AIRoadInfo[] values = new AIRoadInfo[col.Count];
        mAIRoadInfo.Keys.CopyTo(keys, 0);
        mAIRoadInfo.Values.CopyTo(values, 0);
        for (int i = 0; i < keys.Length; i++)
        {
            AIRoadInfo info= values[i];
            NTRoadInfo road = info.Road;
            if (road.EndExits != null || road.StartExits != null)
            {
                NTNodeInfo[] nodes = road.Nodes;
                if(nodes.Length > 3 && road.spline.Size>20)
                {
                    NTNodeInfo node ;

		            int nodeRange = 0;//NEW check the range

                    for (int j = 0; j < nodes.Length; j++)
                    {
                         node = nodes[j];
                        float distance = (node.position - playerPos).sqrMagnitude;

                        // This compares squared values: with maxDist 40000, a node 150 units away
                        // (22500) counts and one 250 units away (62500) does not.
                        if (distance < maxDist)
			            {
				            nodeRange++;

				            if(nodeRange>= MinNodesToSpawn) {
					            mRoadsToSpawn.Add(info);
					            break;//NEW break if a range MINIMO is reached
				            }
			            }
                    }
                }
		        
            }
        }
    }

    /// <summary>
    /// Candidate roads are only refreshed on load and on the spawn timer, so an unload leaves them
    /// as they are until the next rescan.
    /// </summary>
    private void OnTilePostUnload(TerrainTile _tt)
    {
        //do nothing, onDisable will be enough
    }

    /// <summary>
    /// Queues every current car for destruction in the next Update; clearing the queue first
    /// prevents duplicate entries. Subscribers are notified right away, before any car is gone.
    /// </summary>
    public void DestroyAllCars()
    {
        mAICarsToDelete.Clear();
        mAICarsToDelete.AddRange(mAICars.ToArray());
        if (OnDestroyAllCars != null) OnDestroyAllCars();
    }

    /// <summary>
    /// Queues a car once; Update removes it from mAICars and destroys it.
    /// </summary>
    public void MarkAsNotUsed(SplineCarAIController _car)
    {
        if (!mAICarsToDelete.Contains(_car))
        {
            mAICarsToDelete.Add(_car);
        }
    }

    /// <summary>
    /// spawns a new car and directs it towards the player
    /// </summary>
    public SplineCarAIController SpawnNewCar()
    {
        // Each try picks a random candidate road. It picks a direction the road's exits allow
        // (random on two-way roads), chooses a lane and a T value, then rejects spots that are
        // crowded, outside the distance band, or close and visible on camera.
        if (mRoadsToSpawn.Count == 0)
        {
            return null;
        }

        Vector3 playerPos = PlayerGO.transform.position;
        float minDist = MinSpawnDistance * MinSpawnDistance;
        // This local value shadows the field: the spawn point must lie between MinSpawnDistance
        // and DespawnDistance divided by the square root of two. With 20 and 200, that is from 20
        // to about 141 units.
        float maxDist = DespawnDistance * DespawnDistance / 2;
        for (int i = 0; i < MaximumSpawnTries; i++)
        {
            AIRoadInfo roadInfo = mRoadsToSpawn[Random.Range(0, mRoadsToSpawn.Count)];
            int roadID = roadInfo.Road.Index;
            bool direction = true;

            // A road with no exits in either direction cannot keep a car moving, so the loop skips
            // to the next try.
            if (roadInfo.Road.IsDoubleDirectionRoad())
            {
                direction = Random.Range(0, 2) == 1;
            }
            else if (roadInfo.Road.AllowsDirection(true))
            {
                direction = true;
            }
            else if (roadInfo.Road.AllowsDirection(false))
            {
                direction = false;
            }
            else
            {
                continue;
            }

            int lane = roadInfo.Road.GetRandomLaneFromDirection(direction);
            bool isOneDirection = roadInfo.Road.IsOnlyOneDirection();
            bool isOneLane = roadInfo.Road.nLanes == 1 ? true : false;
            // Keeps the spawn point NTROAD_MINSIZE_FOR_NEWCAR away from both ends: on a spline of
            // size 100, t is drawn from the range 0.2 to 0.8.
            float proportionSpawn = (NTRoadInfo.NTROAD_MINSIZE_FOR_NEWCAR) / roadInfo.Road.spline.Size;
            float t = Random.Range((0f + proportionSpawn), (1f - proportionSpawn));
            Vector3 spawnPos = roadInfo.Road.spline.Interp(t, EasingType.Linear, true, true);
            bool tooCloseAtSpawn = false;
            foreach (SplineCarAIController ai in mAICars)
            {
                float spawnDist = (ai.transform.position - spawnPos).sqrMagnitude;

                // The threshold is squared, so any existing car within 30 units of the spawn point
                // blocks it.
                if (spawnDist < 30 * 30)
                {
                    tooCloseAtSpawn = true;
                    break;
                }
            }

            if (tooCloseAtSpawn)
            {
                continue;
            }
            
            float distance = (playerPos - spawnPos).sqrMagnitude;
            if (distance > minDist && distance < maxDist)
            {
                // Spots within 100 units that the main camera can see are rejected so cars do not
                // appear in view; EnableCameraFilter switches this check off.
                if (CameraHelper.IsInMainCameraView(spawnPos, Vector3.one) && EnableCameraFilter && distance<100*100)//so the car keeps always on close to the player on sight
                {
                    continue;
                }

                return SpawnNewCar(roadID, direction, t, lane,isOneDirection,isOneLane);
            }
        }
        return null;
    }
    /// <summary>
    /// Clones a random prefab under this manager and adds a controller if the prefab has none. The
    /// car is initialised on the given road, direction, T and lane, and tracked in mAICars; it
    /// returns null when no prefabs are set.
    /// </summary>
    public SplineCarAIController SpawnNewCar(int _roadID, bool _directionForward, float _t, int _lane, bool isOneDirection, bool isOneLane)
    {
        if (CarPrefabs == null || CarPrefabs.Length == 0)
        {
            return null;
        }
        
        GameObject prefab = CarPrefabs[Random.Range(0, CarPrefabs.Length)].gameObject;
        GameObject newCarGO = (GameObject)Instantiate(prefab);
        newCarGO.transform.parent = transform;
        SplineCarAIController aiController = newCarGO.GetComponent<SplineCarAIController>();
        if (aiController == null)
        {
            aiController = newCarGO.AddComponent<SplineCarAIController>();
        }
        aiController.Init(_roadID, _directionForward, _t, _lane);

        aiController.SetLayer(12);
        
        aiController.DrawSpline = false;

        // One-direction roads with more than one lane get the highway speed range of 25 to 30, and
        // every other road gets 12 to 15.
        if(isOneDirection && !isOneLane)
        {
            aiController.MaxSpeed = Random.Range(MIN_NEWCAR_MAXSPEED_HIGHWAY, MAX_NEWCAR_MAXSPEED_HIGHWAY);
        }
        else 
        {
            aiController.MaxSpeed = Random.Range(MIN_NEWCAR_MAXSPEED, MAX_NEWCAR_MAXSPEED);
        }
        mAICars.Add(aiController);

        return aiController;
    }

    /// <summary>
    /// In the editor view, the red sphere marks MinSpawnDistance and the green sphere marks
    /// DespawnDistance around the player.
    /// </summary>
    void OnDrawGizmos()
    {
        if (PlayerGO != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(PlayerGO.transform.position, MinSpawnDistance);

            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(PlayerGO.transform.position, DespawnDistance);
        }
        Gizmos.color = Color.yellow;
    }
}
