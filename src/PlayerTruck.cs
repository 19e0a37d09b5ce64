/*
 * Runs the player truck's road logic on top of the spline projection. Each frame the projection
 * finds the road, lane and T under the truck. That result feeds red-light and speed-trap fines,
 * the last on-road position used by the two reset methods and GetTruckPos, and the GPS. A target
 * set through SetTarget is turned into a path in Update, and the path is recomputed every
 * PathUpdateInterval seconds while TargetNodeID is nonzero; the path's roads also narrow the next
 * projection. Every TimeToUpdateGPS seconds the path gives a turn angle, which becomes a GPS
 * arrow, plus a remaining distance. Trailer state follows GameManager events, subscribed in Awake
 * and removed in OnDestroy.
 */
using UnityEngine;
using System;

public class PlayerTruck : SplineProjector
{
    public TruckSplineObject mMainSplineObject;
    public TruckSplineObject[] mExtraSplineObjects;

    /// <summary>
    /// Node ID of the destination; 0 means no target, which also stops the periodic path refresh in
    /// Update.
    /// </summary>
    public int TargetNodeID;
    public bool TargetDirection;
    /// <summary>
    /// Set by SetTarget for a nonzero ID; Update clears it, resolves TargetNodeID to mTargetNode
    /// and, if found, raises UpdatePath.
    /// </summary>
    public bool UpdateTarget;
    /// <summary>
    /// One-shot request for RecalculatePath on the next Update; the refresh timer also raises it
    /// while a target ID is set.
    /// </summary>
    public bool UpdatePath;
    /// <summary>
    /// When set, the arrow always points at CurrentGPSTarget instead of reading turns from path
    /// nodes.
    /// </summary>
    public bool GPSUseBirdsEyeView;
    public Vector3 CurrentGPSTarget;
    /// <summary>
    /// These three flags suppress the Back, Left and Right arrows in Update; in an anti-U-turn area
    /// ShouldTurnAround also returns false.
    /// </summary>
    public bool inAntiUTurnArea;
    public bool inAntiLeftTurnArea;
    public bool inAntiRightTurnArea;

    private bool mTrailerAttached;

    private bool reset = false;
    
    public float CurrentSpeed { get; protected set; }
    public float PathUpdateInterval = 1.0f;
    public float GPSTargetMaxDistance = 100f;
    /// <summary>
    /// Update shows Forward when |angle| is below MaxAngleForward and Back when it is above 180
    /// minus MaxAngleBackwards; with the defaults that is below 30 and above 145 degrees.
    /// </summary>
    public float MaxAngleForward = 30.0f;
    public float MaxAngleBackwards = 35.0f;
    public static float TimeToUpdateGPS = 1.1f;
    /// <summary>
    /// The GPS look-ahead for GetTurnAhead is scaled between these two distances by speed, from 10
    /// to 100.
    /// </summary>
    public static float GPSMinDistAheadOnRoad = 20f;
    public static float GPSMaxDistAheadOnRoad = 200f;

    private bool attachedTrailer = false;

    private Drivetrain mDrivetrain;

    /// <summary>
    /// Last on-road position (T, lane, road), refreshed only while the main point is inside a road;
    /// the resets and GetTruckPos read it, and mLastT is where the next traffic-object search
    /// starts.
    /// </summary>
    private float mLastT;
    private int mLastLane;
    private NTRoadInfo mLastRoad;

    private NTNodeInfo mTargetNode;
    private NTNodeInfo mCurrentNode;
    private bool mCurrentDirection;
    /// <summary>
    /// Kept when RecalculatePath finds nothing, so the GPS keeps using the previous route.
    /// </summary>
    private NTPathFinder.PathResult mPathResult;
    private float mTimeToUpdatePathAgain;

    private GPSController mGPS;
    private float mTimeToUpdateGPS;

    private FineController mFineLog;
    private TruckGameLogic mTruckGameLogic;
    private CameraController camController;

    /// <summary>
    /// Scratch results of ShouldTurnAround, stored as fields so OnDrawGizmos can draw them.
    /// </summary>
    private NTNodeInfo currentNode;
    private NTNodeInfo secondNode;
    private CameraController.CameraType lastCamType;
    
    /// <summary>
    /// Returns null while the GPS object is inactive in the hierarchy, so every GPS step in Update
    /// is skipped; the setter stores the value even if inactive.
    /// </summary>
    public GPSController gpsController
    {
        get
        {
            if (mGPS == null || !mGPS.gameObject.activeInHierarchy)
                return null;

            return mGPS;
        }
        set
        {
            mGPS = value;
        }
    }

	public bool trailerIsAttached {
		get {
			return attachedTrailer;
		}
	}

    protected override void Awake()
    {
        // base.Awake caches mTrans, which the GPS and node-distance code here rely on.
        base.Awake();
        mTruckGameLogic = GetComponent<TruckGameLogic>();
        if (!mTruckGameLogic)
            Debug.LogError("No truck game logic script was found!!!!", gameObject);

        var gameplayScreen = GameManager.Instance.Controls;

        if (gameplayScreen.gpsController != null)
        {
            gpsController = gameplayScreen.gpsController;
        }

        AIManager.Inst.PlayerGO = gameObject;
        GameManager.OnAttachTrailer += OnAttachTrailer;
        GameManager.OnDetachTrailer += OnDetachTrailer;
        camController = FindObjectOfType<CameraController>();
    }

    private void OnDestroy()
    {
        GameManager.OnAttachTrailer -= OnAttachTrailer;
        GameManager.OnDetachTrailer -= OnDetachTrailer;
    }

    private void OnAttachTrailer()
    {
        Debug.Log("Attached!");
        attachedTrailer = true;
        DataManager.Instance.playerData.isAttached = true;
    }

    private void OnDetachTrailer()
    {
        Debug.Log("Detached");
        attachedTrailer = false;
        DataManager.Instance.playerData.isAttached = false;
    }

    /// <summary>
    /// base.Start creates the point data through SyncTransformPoints, which must exist before the
    /// first projection below. If the player data says the truck is not in the garage, the saved
    /// road position replaces that first projection.
    /// </summary>
    protected override void Start()
    {
        base.Start();

		mDrivetrain = GetComponent<Drivetrain>();
        mFineLog = FindObjectOfType<FineController>();
        CurrentSpeed = 0;

        mSubsetRoads = null;
        UpdateRoadProjection();
        UpdateLastRoad();

        mTimeToUpdateGPS = 0;


        if(!DataManager.Instance.playerData.isInGarage)
        {
            var posObj = DataManager.Instance.playerData.truckRoadPos;
            ResetToRoad(posObj.roadIndex, posObj.tPosition, posObj.lane);
        }

        inAntiUTurnArea = false;
    }

    private void FindGPSController()
    {
        if (mGPS == null)
        {
            mGPS = FindObjectOfType<GPSController>();
        }
    }

    /// <summary>
    /// base must run first because it allocates mMainPointData and mExtraPoints; each
    /// TruckSplineObject then shares those same objects and publishes their T and lane. Every
    /// transform is expected to carry a TruckSplineObject, since GetComponent's result is used
    /// unchecked.
    /// </summary>
    protected override void SyncTransformPoints()
    {
        base.SyncTransformPoints();

        mMainSplineObject = mMainPointTransform.GetComponent<TruckSplineObject>();
        mMainSplineObject.mPointData = mMainPointData;

        mExtraSplineObjects = new TruckSplineObject[mExtraTransforms.Length];
        for (int i = 0; i < mExtraTransforms.Length; i++)
        {
            mExtraSplineObjects[i] = mExtraTransforms[i].GetComponent<TruckSplineObject>();
            mExtraSplineObjects[i].mPointData = mExtraPoints[i];
        }
    }

    protected override void UpdateRoadProjection()
    {
        // Captured before the projection runs, so the traffic search covers the T range from last
        // frame's position to this one.
        float last_t = mLastT;

        // Once ExtraDistanceToRoad reaches 12*12 the route subset is dropped; closer than that,
        // the path's roads, if any, are passed to the projection.
        if (mMainPointData == null || mMainPointData.ExtraDistanceToRoad >= 12 * 12)
        {
            mSubsetRoads = null;
        }
        else
        {
            mSubsetRoads = mPathResult == null ? null : mPathResult.Roads;
        }

        base.UpdateRoadProjection();

        // A road change, or no road on either side, sets -1 so FindSplineObjects searches from the
        // entry end of the new road.
        if (mMainPointData.mCurrentRoad == null || mLastRoad == null || mLastRoad.Index != mMainPointData.mCurrentRoad.Index)
            last_t = -1;

        if (mMainPointData.IsInsideOfRoad)
            UpdateLastRoad();

        mCurrentNode = mMainPointData.LastNodePassed;

        if(mMainPointData.mCurrentRoad != null)
        {
            mCurrentDirection = mMainPointData.mCurrentRoad.GetDirection(mMainPointData.Lane);
            FindSplineObjects(last_t);
        }
    }

    /// <summary>
    /// Walks the spline objects on the current road in driving direction, from _startT up to the
    /// current T, and handles only the first speed trap or traffic light that matches the lane. It
    /// therefore fires once per object as the truck passes it between two frames. Example: last T
    /// 0.40, now 0.42, heading forward; a light at 0.41 is found, while one at 0.43 stops the
    /// search until a later frame.
    /// </summary>
    protected virtual void FindSplineObjects(float _startT)
    {
        SplineObject foundTrafficObject = null;

        float searchT = _startT;
        if (searchT == -1)
            searchT = mCurrentDirection ? 0 : 1;

        while (foundTrafficObject == null)
        {
            SplineObject nextObject = AIManager.Inst.GetNextSplineObject(mMainPointData.mCurrentRoad.Index, searchT, mCurrentDirection ? 1f : -1f);
            // Ends the walk when AIManager has nothing more or the next object lies beyond the
            // truck's current T in travel direction.
            if(nextObject == null || (nextObject.TPosition > mMainPointData.T && mCurrentDirection) || (nextObject.TPosition < mMainPointData.T && !mCurrentDirection))
            {
                break;
            }
            
            if (nextObject.SOType == SplineObjectType.SpeedTrap || nextObject.SOType == SplineObjectType.TrafficLight)
            {
                // FilteredLane -1 applies to every lane.
                if (nextObject.FilteredLane == -1 || nextObject.FilteredLane == mMainPointData.Lane)
                {
                    foundTrafficObject = nextObject;
                }
            }

            // Doubles from 1e-8 until adding the step really changes the float, so the next search
            // starts strictly past this object and the loop can't fetch the same one forever.
            float step = 1e-08f * ((mCurrentDirection) ? 1 : -1);
            while (nextObject.TPosition + step == nextObject.TPosition)
                step *= 2;
            searchT = nextObject.TPosition + step;
        }

        if (foundTrafficObject != null)
        {
            switch (foundTrafficObject.SOType)
            {
                case SplineObjectType.TrafficLight:

                    // Every light or trap passed counts as a sign; PassedTrafficSignOk is added
                    // only when no fine is given.
                    PlayerData.PassedTrafficSign();
                    TrafficLight traffLight = foundTrafficObject.gameObject.GetComponent<TrafficLight>();

                    if(traffLight.CurrentState == TrafficLight.TrafficLightStates.Red)
                    {
                        // Fines only when the truck's forward points against the light's forward,
                        // i.e. the truck drives toward the light's face.
                        if (Vector3.Dot(transform.forward, traffLight.transform.forward) < 0)
                        {
                            if (mFineLog == null)
                                mFineLog = FindObjectOfType<FineController>();

                            mFineLog.TriggerFine(FineController.FINE_TYPE.RED_TRAFFIC);
                        }
                    } else
                    {
                        PlayerData.PassedTrafficSignOk();
                    }

                    break;

                case SplineObjectType.SpeedTrap:

                    PlayerData.PassedTrafficSign();
                    SpeedTrap speedTrap = foundTrafficObject.gameObject.GetComponent<SpeedTrap>();

                    // Fines from 4 below the limit: with limit 80, a speed of 76 gives 81 > 80 and
                    // fines, while 75 gives 80 and passes. CurrentSpeed here is last frame's
                    // value, since projection runs before Update sets it.
                    if (speedTrap.speedLimit < CurrentSpeed + 5)
                    {
                        if (mFineLog == null)
                            mFineLog = FindObjectOfType<FineController>();

                        mFineLog.TriggerFine(FineController.FINE_TYPE.TOO_FAST);
                        GameManager.Instance.gameplayScreen.speedTrapFlash.Flash();
                    }
                    else
                        PlayerData.PassedTrafficSignOk();

                    break;

                default:
                    Debug.LogError("Object passed type not implemented: " + foundTrafficObject.SOType);
                    break;
            }
        }
    }

    /// <summary>
    /// Called only while the point is inside a road, so the saved position never points off-road.
    /// </summary>
    protected virtual void UpdateLastRoad()
    {
        mLastRoad = mMainPointData.Road;
        mLastLane = mMainPointData.Lane;
        mLastT = mMainPointData.T;
    }
    
    /// <summary>
    /// Places the truck on a road from an index, T and lane, the same three values GetTruckPos
    /// returns, and also records them as the last on-road position.
    /// </summary>
    public void ResetToRoad(int _roadIndex, float _tposition, int _lane)
    {
        mTruckGameLogic.IgnoreOneFrame();
        mLastRoad = NTNodeDatabaseManager.Inst.RoadsFetched[_roadIndex];
        mLastT = _tposition;
        mLastLane = _lane;
        Vector3 lanePerp = mLastRoad.GetLanePerpendicularOnRoad(mLastLane, mLastT);
        
        // Spline point at T plus the lane's perpendicular offset, then lifted 0.25 so the truck
        // doesn't start inside the road surface.
        Vector3 newTruckPos = mLastRoad.spline.Interp(mLastT, EasingType.Linear, true, true) + lanePerp;
        transform.position = newTruckPos + Vector3.up * 0.25f;
        
        // The lane's direction picks the heading along the road: +1 with the spline, -1 against
        // it.
        float direction = mLastRoad.GetDirection(mLastLane) ? 1 : -1;
        transform.rotation = mLastRoad.GetRotationIn(mLastT, direction);

        // Velocities are only cleared on a non-kinematic body.
        if (!transform.rigidbody.isKinematic)
        {
            transform.rigidbody.angularVelocity = Vector3.zero;
            transform.rigidbody.velocity = Vector3.zero;
        }

        AttachableTrailer trailer = GameManager.Instance.TrailerController.attachedTrailer;

        // The trailer is aligned to the new heading and put 5 units behind the truck along its new
        // forward, at rest.
        if(trailer != null)
        {
            Transform trailerTransform = trailer.transform;
            trailerTransform.rotation = transform.rotation;
            trailerTransform.position = transform.position - transform.forward * 5;
            trailerTransform.rigidbody.angularVelocity = Vector3.zero;
            trailerTransform.rigidbody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Needs mLastRoad to have been set by an on-road projection or a reset.
    /// </summary>
    public TruckPosObj GetTruckPos()
    {
        return new TruckPosObj(mLastRoad.Index, mLastT, mLastLane);
    }

    public struct TruckPosObj {
        public int roadIndex;
        public float tPosition;
        public int lane;

        public TruckPosObj(int _roadIndex, float _tPosition, int _lane)
        {
            roadIndex = _roadIndex;
            tPosition = _tPosition;
            lane = _lane;
        }
    }

    /// <summary>
    /// Puts the truck back on the last recorded on-road position. Unlike ResetToRoad, it raycasts
    /// to find a drivable surface near the spline point; if none is found it falls back to 1 unit
    /// above the spline point and logs an error.
    /// </summary>
    public void ResetToPreviousRoad()
    {
        mTruckGameLogic.IgnoreOneFrame();
        Vector3 lanePerp = mLastRoad.GetLanePerpendicularOnRoad(mLastLane, mLastT);
        Vector3 newTruckPos = mLastRoad.spline.Interp(mLastT, EasingType.Linear, true, true) + lanePerp;

        Vector3 truckOnRoadPos = Vector3.zero;
        if (TruckSpawner.FindRaycastedTruckPosition(newTruckPos, ref truckOnRoadPos, 0.5f))
            transform.position = truckOnRoadPos;
        else
        {
            transform.position = newTruckPos + Vector3.up;
            Debug.LogError("There is nothing, the truck can drive on!");
        }
        
        float direction = mLastRoad.GetDirection(mLastLane) ? 1 : -1;
        transform.rotation = mLastRoad.GetRotationIn(mLastT, direction);
        transform.rigidbody.angularVelocity = Vector3.zero;
        transform.rigidbody.velocity = Vector3.zero;

        AttachableTrailer trailer = GameManager.Instance.TrailerController.attachedTrailer;

        if (trailer != null)
        {
            Transform trailerTransform = trailer.transform;
            trailerTransform.rotation = transform.rotation;
            trailerTransform.position = transform.position - transform.forward * 5;
            trailerTransform.rigidbody.angularVelocity = Vector3.zero;
            trailerTransform.rigidbody.velocity = Vector3.zero;
        }
    }
    
    protected override void Update()
    {
        // base.Update reprojects the truck first, so the target, path and GPS work below use this
        // frame's road. The speed is then |velo| times 3.6, rounded; e.g. velo 12.4 gives 44.64,
        // shown as 45.
        base.Update();

        ///Set Current Speed
        this.CurrentSpeed = Mathf.Round(Mathf.Abs(mDrivetrain.velo) * 3.6f);

        /// Update the Target if needed
        if (UpdateTarget)
        {
            // Cleared before the lookup, so a missing node only logs once per request and leaves
            // the previous target and path as they were.
            UpdateTarget = false;
            mTargetNode = NTNodeDatabaseManager.Inst.DB.SafeGetNode(TargetNodeID);


            if (mTargetNode == null)
				Debug.LogWarning("Warning, no target found with ID: " + TargetNodeID);
            else
                UpdatePath = true;
        }
        /// we load at least the next section to determine which way to go at a crossing
        if (TargetNodeID != 0)
        {
            // Counts down while a target ID is set; after PathUpdateInterval seconds it requests a
            // fresh path so crossings ahead are resolved from the current road.
            mTimeToUpdatePathAgain -= Time.deltaTime;
            if (0.0f > mTimeToUpdatePathAgain)
                UpdatePath = true;
        }

        /// Updated the pathfinding if needed
        if (UpdatePath)
        {
            UpdatePath = false;
            if (mTargetNode != null)
            {
                // RecalculatePath starts from mCurrentRoad, so a path is only computed while the
                // projection is valid.
                if (mMainPointData.IsValid)
                {
                    RecalculatePath();
                }
                else
                    Debug.Log("Main Point invalid!!!");
                // The timer is reset only when a target node exists; otherwise UpdatePath stays
                // false and the countdown keeps going negative.
                mTimeToUpdatePathAgain = PathUpdateInterval;
            }
        }
        
        if(gpsController != null)
        {
            if (mPathResult != null)
            {
                // The GPS arrow and distance are refreshed once every TimeToUpdateGPS seconds, not
                // every frame.
                mTimeToUpdateGPS -= Time.deltaTime;
                if(0f > mTimeToUpdateGPS)
                {
                    mTimeToUpdateGPS = PlayerTruck.TimeToUpdateGPS;

                    float angleY = 0f;
                    if(GPSUseBirdsEyeView)
                    {
                        angleY = GetBirdsEyeViewAngle();
                    } else
                    {
                        
                        /// Determine whether the truck is on the track
                        Vector3 truckTrackPos = mPathResult.Roads[0].Road.spline.Interp(Mathf.Clamp01(mMainPointData.T), EasingType.Linear, true, true);
                        int indexOfClosestNode;
                        NTNodeInfo closestNode;
                        FindClosestNode(out closestNode, out indexOfClosestNode);

						// If the truck is at least 40 units (in XZ) from both its point on the
						// first path road and the closest path node, it counts as off the route
						// and falls back to the bird's-eye angle.
						if ((truckTrackPos - mTrans.position).ToVector2_XZ().magnitude >= 40 && (closestNode.position - mTrans.position).ToVector2_XZ().magnitude >= 40)
                        {
                            angleY = GetBirdsEyeViewAngle();
                        }
                        else if (ShouldTurnAround())
                        {
                            angleY = 180f;
                        }
                        else
                        {
                            // Look-ahead grows linearly with speed: at 10 or below it is 20, at 55
                            // it is 0.5 * 180 + 20 = 110, at 100 or above it is 200.
                            float speedLow = 10f;
                            float speedHigh = 100f;
                            float speedPercentAccelerationClamped = Mathf.Min(Mathf.Max(CurrentSpeed - speedLow, 0) / (speedHigh - speedLow), 1);
                            float distAhead = speedPercentAccelerationClamped * (PlayerTruck.GPSMaxDistAheadOnRoad - PlayerTruck.GPSMinDistAheadOnRoad) + PlayerTruck.GPSMinDistAheadOnRoad;

                            angleY = GetTurnAhead(distAhead, closestNode, indexOfClosestNode);
                        }
                    }

                    
                    // Positive angles mean left, negative mean right, following CalcAngle's sign.
                    // When the matching anti-turn flag is set, the arrow falls back to Forward; in
                    // an anti-U-turn area the Back case sets nothing and the arrow keeps its last
                    // state.
                    if (Mathf.Abs(angleY) < MaxAngleForward)
                    {
                        gpsController.SetDirection(GPSController.GPSDirection.Forward);
                    }
                    else if (Mathf.Abs(angleY) > (180f - MaxAngleBackwards))
                    {
                        if (!inAntiUTurnArea)
                        {
                            gpsController.SetDirection(GPSController.GPSDirection.Back);
                        }
                    }
                    else if (angleY > 0 && !inAntiLeftTurnArea)
                    {
                        gpsController.SetDirection(GPSController.GPSDirection.Left);
                    }
                    else if (angleY < 0 && !inAntiRightTurnArea)
                    {
                        gpsController.SetDirection(GPSController.GPSDirection.Right);
                    }
                    else
                    {
                        gpsController.SetDirection(GPSController.GPSDirection.Forward);
                    }

                    CalculateDistance();
                }
            }
            else if (gpsController.CurrentDirection != GPSController.GPSDirection.None)
            {
                Debug.LogWarning("Disabling GPS because Pathfinding didn't work");
                gpsController.SetDirection(GPSController.GPSDirection.None);
            } 
            else
            {
                Debug.LogWarning("mPathResult is null!!!");
            }
        }
        
        // The message is shown on every frame the drivetrain reports this condition, and only if a
        // FineController was found.
        if(mDrivetrain.IsPositionFucked() && mFineLog)
        {
            mFineLog.ShowMessage("FATAL ERROR. Sorry. Please restart app!");
        }
    }

    /// <summary>
    /// Remaining distance is built from three parts: truck to its road projection, then along the
    /// route. With more than one path road, that means the projection to the far end of the first
    /// road in its direction plus the path's DistanceCalculated. With a single road, it is a
    /// straight line from the projection to the target node.
    /// </summary>
    private void CalculateDistance()
    {
        float part1 = Vector3.Distance(mTrans.position, mMainPointData.ProjectedPosition);
        float part2 = 0;
        float part3 = 0;
        if (mPathResult.Roads.Length > 1)
        {
            var firstRoad = mPathResult.Roads[0];
            part2 = Vector3.Distance(mMainPointData.ProjectedPosition, firstRoad.Direction ? firstRoad.Road.End.position : firstRoad.Road.Start.position);
            part3 = mPathResult.DistanceCalculated;
        }
        else
        {
            part2 = 0;
            part3 = Vector3.Distance(mMainPointData.ProjectedPosition, mTargetNode.position);
        }
        
        float fullDistance = part1 + part2 + part3;

        gpsController.SetDistanceToTarget(fullDistance);

        // If in Tutorial: show Tempomat notification as soon as GPS is close to the Target
        if (DataManager.Instance.playerData.tutorialState != PlayerData.TutorialState.COMPLETE)
        {
            // Both tutorial notifications are held back while a job is accepted, and each is
            // skipped once its entry is in tutorialNotifications.
            bool jobAccepted = DataManager.Instance.playerData.currentJob != null && DataManager.Instance.playerData.currentJob.jobState == JobData.JobState.ACCEPTED;

            // The distance is scaled by Props.GPS_KM_FACTOR before being compared with these
            // thresholds.
            if (fullDistance * Props.GPS_KM_FACTOR < 41 && !NotificationsDrivingmode.tutorialNotifications.Contains(NotificationsDrivingmode.TutorialNotifications.TEMPOMAT) && !jobAccepted)
            {
                NotificationsDrivingmode.TutorialTempomatNotification();
            }

            // InApp Notification for the Accidentmeter in Tutorial
            if (fullDistance * Props.GPS_KM_FACTOR < 2 + 10 && !NotificationsDrivingmode.tutorialNotifications.Contains(NotificationsDrivingmode.TutorialNotifications.ACCIDENTMETER) && !jobAccepted)
            {
                NotificationsDrivingmode.TutorialAccidentMeterNotification();
            }
        }
    }

    /// <summary>
    /// A null result only logs; mPathResult keeps the last route found.
    /// </summary>
    private void RecalculatePath()
    {
        NTPathFinder.PathResult path = NTPathFinder.ComputePath(mMainPointData.mCurrentRoad, mTargetNode);
        if (path == null)
        {
            Debug.LogWarning("No path found!!!!");
        }
        else
        {
            mPathResult = path;
        }
    }
    
    /// <summary>
    /// Setting 0 only stops the refresh timer; mTargetNode and mPathResult are not cleared.
    /// </summary>
    public void SetTarget(int NodeID)
    {
        TargetNodeID = NodeID;
        if (NodeID != 0)
            UpdateTarget = true;
    }
    
    /// <summary>
    /// Decides whether the truck faces away from the route. It takes the closest node on the first
    /// path road and the next different node along the route. If the truck's forward is more than
    /// 110 degrees off the direction between them, it returns true. Inside an anti-U-turn area the
    /// answer is always false.
    /// </summary>
    private bool ShouldTurnAround()
    {
        if (inAntiUTurnArea)
            return false;

        int index;
        FindClosestNode(out currentNode, out index);

        secondNode = null;

        foreach (var road in mPathResult.Roads)
        {
            // get nearest node that we haven't passed yet
            int dir = road.Direction ? 1 : -1;
            // FindClosestNode gives index >= 0, so the first road starts at the closest node;
            // later roads get -1 and start at their entry end in driving direction.
            if (index < 0)
                index = dir > 0 ? 0 : road.Road.Nodes.Length - 1;
            int loopIndex = index >= 0 ? index : 0;
            while (loopIndex >= 0 && loopIndex < road.Road.Nodes.Length)
            {
                if (currentNode != road.Road.Nodes[loopIndex])
                {
                    secondNode = road.Road.Nodes[loopIndex];
                    break;
                }
                loopIndex += dir;
            }

            // now try to find in other roads
            if (secondNode != null)
                break;
            // Makes the next road start from its entry end.
            index = -1;
        }

        // False when no differing node exists anywhere on the route, e.g. a single-node path.
        if (currentNode == null || secondNode == null || mTrans == null)
            return false;

        float angle, signAngle;
        CalcAngle(mTrans.forward.ToVector2_XZ(), (secondNode.position - currentNode.position).ToVector2_XZ().normalized, out angle, out signAngle);


            return (angle > 110);
    }

    /// <summary>
    /// Searches only the first path road, comparing squared XZ distances; candidates are node 0 and
    /// nodes 1 to Length-2, so the last node is never chosen. It defaults to node 0 with index 0.
    /// </summary>
    private void FindClosestNode(out NTNodeInfo closestNode, out int index)
    {
        NTRoadInfo.NTRoadExit road = mPathResult.Roads[0];
        closestNode = road.Road.Nodes[0];

        index = 0;
		float distToClosestNodeSqr = (closestNode.position - mTrans.position).ToVector2_XZ().sqrMagnitude;

        for (int i = 1; i < road.Road.Nodes.Length - 1; ++i)
        {
			float tmpDistSqr = (road.Road.Nodes[i].position - mTrans.position).ToVector2_XZ().sqrMagnitude;
            if (tmpDistSqr < distToClosestNodeSqr)
            {
                index = i;
                closestNode = road.Road.Nodes[i];
                distToClosestNodeSqr = tmpDistSqr;
            }
        }
    }

    /// <summary>
    /// Vector2.Angle gives 0 to 180. The sign comes from the z of the cross product of the two
    /// vectors taken as XY vectors. Example: v0 (1,0), v1 (0,1) gives cross z 1, so angle 90 and
    /// signedAngle -90. In XZ terms, v1 turning counterclockwise from v0 seen from above makes the
    /// angle negative.
    /// </summary>
    private void CalcAngle(Vector2 v0, Vector2 v1, out float angle, out float signedAngle)
    {
        angle = Vector2.Angle(v0, v1);
        signedAngle = angle;
        if (Vector3.Cross(v0, v1).z > 0)
            signedAngle = -angle;
    }
    
    /// <summary>
    /// Walks path nodes from startIndex up to maxDistance to find the first connection node. At
    /// that node it compares the incoming and outgoing headings. It returns 90 for a left turn and
    /// -90 for a right turn, each beyond 2 degrees, and 0 otherwise. It also returns 0 on reaching
    /// the target node, exceeding maxDistance, or running out of roads.
    /// </summary>
    private float GetTurnAhead(float maxDistance, NTNodeInfo currentNode, int startIndex)
    {
        float distance = 0f;

        NTNodeInfo lastNode = currentNode;
        NTNodeInfo lastLastNode = null;

        foreach (var road in mPathResult.Roads)
        {
            int dir = road.Direction ? 1 : -1;
            if (lastLastNode == null)
            {
                // Seeds the previous node from the node behind startIndex in driving direction,
                // when one exists, so a turn at the very next node can already be measured.
                if ((dir < 0 && startIndex < road.Road.Nodes.Length - 1) || (dir > 0 && startIndex > 0))
                {
                    lastLastNode = road.Road.Nodes[startIndex - dir];
                }
            }

            // get nearest node that we haven't passed yet
            if (startIndex < 0)
                startIndex = dir > 0 ? 0 : road.Road.Nodes.Length - 1;
            int count = 1;
            int loopIndex = startIndex >= 0 ? startIndex : 0;
            while (loopIndex >= 0 && loopIndex < road.Road.Nodes.Length)
            {
                ++count;
                // A turn is measured only at a connection node that has both a predecessor and a
                // distinct next node.
                if (lastLastNode != null && lastNode != road.Road.Nodes[loopIndex] && lastNode != lastLastNode && lastNode.ConnectionNode)
                {
                    float angle, signedAngle;
                    CalcAngle((lastNode.position - lastLastNode.position).ToVector2_XZ().normalized, (road.Road.Nodes[loopIndex].position - lastNode.position).ToVector2_XZ().normalized, out angle, out signedAngle);
                    if (signedAngle > 2.0f)
                        return -90;
                    if (signedAngle < -2.0f)
                        return 90;
                    return 0;
                }

                // Distance is summed in 3D between consecutive nodes; duplicate nodes add 0 and
                // don't advance the pair.
                distance += (road.Road.Nodes[loopIndex].position - lastNode.position).magnitude;
                if (road.Road.Nodes[loopIndex] != lastNode)
                {
                    lastLastNode = lastNode;
                    lastNode = road.Road.Nodes[loopIndex];
                }

                // if we are close to the target no need to turn anymore; just let it go straight ahead
                if (mTargetNode == road.Road.Nodes[loopIndex] || distance > maxDistance)
                    return 0;

                loopIndex += dir;
            }

            // Following roads are walked from their entry end in driving direction.
            startIndex = -1;
        }

        return 0;
    }

    /// <summary>
    /// Returns the signed angle, in CalcAngle's convention, from the truck's forward to
    /// CurrentGPSTarget; positive means the target lies to the left.
    /// </summary>
    private float GetBirdsEyeViewAngle()
    {
        /// Set target as last node
        if (mPathResult.Roads.Length == 1)
        {
            // On a single-road path the target becomes the job's start city while accepted, or its
            // destination city while started; with no job, CurrentGPSTarget keeps its previous
            // value.
            if (DataManager.Instance.playerData.currentJob != null)
            {
                if (DataManager.Instance.playerData.currentJob.jobState == JobData.JobState.ACCEPTED)
                {
                    CurrentGPSTarget = DataManager.Instance.playerData.currentJob.startCity.position.ToVector3_XZ();
                }
                else if (DataManager.Instance.playerData.currentJob.jobState == JobData.JobState.STARTED)
                {
                    CurrentGPSTarget = DataManager.Instance.playerData.currentJob.destinationCity.position.ToVector3_XZ();
                }
            }
        }
        else
        {
            /// Determine GPS Target by walking spline forward
            CurrentGPSTarget = MoveOnSpline(GPSTargetMaxDistance);
        }

        /// Calculate angle between this target and forward
		float angle, signedAngle;
        // The vectors are passed in the order (target, forward), so a target to the left gives a
        // positive angle, matching the Left branch in Update.
        CalcAngle((CurrentGPSTarget - mTrans.position).ToVector2_XZ(), mTrans.forward.ToVector2_XZ(), out angle, out signedAngle);

        return signedAngle;
    }

    /// <summary>
    /// Walks forward along the path roads in steps of 1/50 of T. It sums the chord lengths between
    /// samples and returns the last sample before the sum would exceed _maxDistance. If the path
    /// ends first, it returns the last point reached.
    /// </summary>
    private Vector3 MoveOnSpline(float _maxDistance)
    {
        float t = Mathf.Clamp01(mMainPointData.T);
        float distance = Mathf.Abs(_maxDistance);
        float distToLast = 0f;
        float distWalked = 0f;

        int roadpos = 0;
        NTRoadInfo.NTRoadExit current = mPathResult.Roads[roadpos];
        Vector3 prevpos = current.Road.spline.Interp(t, EasingType.Linear, true, true);
        Vector3 lastpos = prevpos;
        float dir = current.Direction ? +1 : -1;

        float incrementValue = 1/50f;
        while (distWalked < distance)
        {
            // walk until we are near the end of the road piece
            while ((dir > 0 && t < 1) || (dir < 0 && t > 0))
            {
                // The first pass adds 0 because both points start equal.
                distToLast = (prevpos - lastpos).magnitude;
                distWalked += distToLast;
                if (distWalked > distance)
                    break;

                lastpos = prevpos;
                t = Mathf.Clamp01(t + dir*incrementValue);
                prevpos = current.Road.spline.Interp(t, EasingType.Linear, true, true);
            }

            // if we didn't walk all the way to the target distance we go to the next road
            if (distWalked < distance)
            {
                // When a road end is reached short of the distance, the walk continues from the
                // next road's entry end; after the last road it stops.
                ++roadpos;

                // if we don't have a next road we stop
                if (roadpos >= mPathResult.Roads.Length)
                    break;

                current = mPathResult.Roads[roadpos];

                // start at the beginning of the road in driving direction
                t = current.Direction ? 0 : 1;
                // make sure the direction is still okay
                dir = current.Direction ? +1 : -1;
            }
        }

        return lastpos;
    }

    /// <summary>
    /// Replaces the base gizmos entirely, since base.OnDrawGizmos is not called. Blue marks the
    /// last node passed, white and black the ShouldTurnAround pair, green the spline point and cyan
    /// the lane-offset point. Magenta marks the target and GPS target.
    /// </summary>
    protected override void OnDrawGizmos()
    {
        float radius = 2f;
        Vector3 offset = Vector3.up * 2f;

        if (mCurrentNode != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(mCurrentNode.position + offset, radius);
        }

        if(currentNode != null)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawSphere(currentNode.position + offset, radius);
        }

        if(secondNode != null)
        {
            Gizmos.color = Color.black;
            Gizmos.DrawSphere(secondNode.position + offset, radius);            
        }

        if (mMainPointData != null && mMainPointData.mCurrentRoad != null)
        {
            Vector3 spline_auto = mMainPointData.mCurrentRoad.spline.Interp(mMainPointData.T, EasingType.Linear, true, true);

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(spline_auto, radius);

            float offsetVal = mMainPointData.mCurrentRoad.GetLaneOffset(mMainPointData.Lane);
            // Offset spline_auto for lane
			spline_auto += mMainPointData.mCurrentRoad.spline.Velocity(mMainPointData.T, EasingType.Linear, true, true).ToVector2_XZ().normalized.Perpendicular().normalized.ToVector3_XZ() * offsetVal;
            // Cyan point is shifted sideways by the lane offset along the XZ perpendicular of the
            // spline's velocity at T.
            Gizmos.color = Color.cyan;
            Gizmos.DrawSphere(spline_auto, radius);
        }
        if (mTargetNode != null)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(mTargetNode.position + offset, radius);
        }

        if (mPathResult != null)
        {
            NTNodeInfo lastnode = null;
            foreach (var road in mPathResult.Roads)
            {
                // Path roads driven with the spline are white and those driven against it red,
                // with lines joining consecutive nodes across roads.
                Gizmos.color = road.Direction ? Color.white : Color.red;
                foreach (var node in road.Road.Nodes)
                {
                    Gizmos.DrawSphere(node.position + offset + Vector3.up, radius/4f);
                    if(lastnode != null)
                        Gizmos.DrawLine(lastnode.position + offset, node.position + offset);
                    lastnode = node;
                }
            }

            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(CurrentGPSTarget, radius);
        }
    }

    void OnTriggerEnter(Collider c)
    {
        var teleporter = c.GetComponent<TeleporterAreaTrigger>();
        if (teleporter != null)
        {
            GameManager.Instance.Controls.TeleporterReached(this, teleporter.Area);
        }
        
        // truckInTunnel guards the call so entering overlapping tunnel triggers calls InTunnel
        // only once; OnTriggerExit makes the matching call and clears it.
        if(c.CompareTag("Mountain_Darm") && !camController.truckInTunnel)
        {
            camController.InTunnel();
            camController.truckInTunnel = true;
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (c.CompareTag("Mountain_Darm") && camController.truckInTunnel)
        {
            camController.InTunnel();
            camController.truckInTunnel = false;
        }
    }
}
