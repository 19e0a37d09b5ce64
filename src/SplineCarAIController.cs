/*
 * Drives a traffic car along road splines: it picks routes, reacts to obstacles and switches lanes
 * every frame. Update dispatches on driveState. In the Driving state, UpdateLogicDrive builds a
 * speed cap from the obstacle found on the previous frame, advances along SelectedPaths with
 * MoveOnPath, steers toward the returned target and then rescans obstacles for the next frame.
 * MoveOnPath walks the spline in small T steps and collects the SplineObjects it meets; past the
 * last planned path it extends SelectedPaths through random road exits. A collision switches the
 * car to Crashed, where physics takes over and the car is re-projected onto roads until it stops
 * moving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SplineCarAIController : MonoBehaviour
{
    //////////////////// GLOBAL VARIABLES
    protected const float SPEED_VARIANCE_MIN = -1f;
    protected const float SPEED_VARIANCE_MAX = 2f;
    /// <summary>
    /// Seconds a crashed car may stay still before it is released back to AIManager.
    /// </summary>
    protected const float STUCK_MAX_TIMER = 3f;
    /// <summary>
    /// Squared per-frame movement below which a crashed car counts as still, about 0.03 units of
    /// travel.
    /// </summary>
    protected const float STUCK_EPSILON = 0.001f;
    /// <summary>
    /// Per-step rate for speeding up and slowing down. It is raised to the power dt times 30, so at
    /// 60 fps speed changes by a factor of about 1.044 up or 0.954 down per frame.
    /// </summary>
    protected const float ACCELERATION_FACTOR = 0.09f;
    /// <summary>
    /// Number of spline Size units covered by one MoveOnPath sample step; with Size 200 each step
    /// advances T by 0.02.
    /// </summary>
    protected const float SMOOTHNESS_FACTOR = 4f;
    /// <summary>
    /// Hard cap on MoveOnPath samples so a degenerate spline cannot stall the frame.
    /// </summary>
    protected const int MAX_ITERATIONS_MOVING_SPLINE = 10000;

    protected const float BLOCK_DISTANCE_CAR_MINIMUM = 12f;
    /// <summary>
    /// Seconds during which the speed cap cannot rise above the previous target after a car or
    /// player obstacle clears.
    /// </summary>
    protected float TIME_WAITING_AFTER_CAR_UNBLOCKS = 2f;
    /// <summary>
    /// Squared distance, 11 units, within which a car or player obstacle limits speed.
    /// </summary>
    protected const float BLOCK_DISTANCE_PLAYER = 121f;
    /// <summary>
    /// Squared distance, 5 units, within which a non-green traffic light stops the car.
    /// </summary>
    protected const float BLOCK_DISTANCE_TRAFFICLIGHT = 25f;

    /// <summary>
    /// Seconds between attempts to move back to the other lane in UpdateLogicDrive.
    /// </summary>
    protected const float OVERTAKE_MAX_TIMER = 1f;

    public AudioSource mySource = null;
    public SoundManager.Sounds hornSFX;
    public CarDirection nextDirection;

    private const float MAX_DISTANCE_OVERTAKE_LOOKLEFT = 50f;
    /// <summary>
    /// Besides its name, this value also scales dt in every acceleration exponent below.
    /// </summary>
    private const float MAX_DISTANCE_OVERTAKE_LOOKRIGHT = 30f;
    /// <summary>
    /// A horn sounds on a frame only when a random value in 0..1 exceeds this, about one frame in
    /// 200 while the horn condition holds.
    /// </summary>
    private float occurrenceHorn = 0.995f;

    public bool colliderDetected = false;
    public SplineCarAIController detectedCar;

    public enum CarDirection
    {
        straight = 0,
        left = 1,
        right = 2
    }

    /// <summary>
    /// Driving follows the spline, Crashed hands the body to physics, and Idle does nothing each
    /// frame.
    /// </summary>
    public enum EnumDriveState { Driving, Crashed, Idle};

    /// <summary>
    /// One road, travel direction and lane of the planned route; SelectedPaths holds these in
    /// order, and index 0 is the road the car is on.
    /// </summary>
    [System.Serializable]
    public class AIPath
    {
        public NTRoadInfo Road;
        public Spline Spline;
        public int Lane;
        public bool Direction;

        public AIPath(NTRoadInfo _road)
        {
            Road = _road;
            Spline = _road.spline;
        }

        /// <summary>
        /// Picks a random exit at the end the path runs toward (EndRoadExits when Direction is
        /// true, StartRoadExits otherwise) and builds the following path, or returns null at a dead
        /// end. Lanes carry over only between multi-lane one-way roads: the same index if both
        /// roads give it the same direction, otherwise the other of lanes 0 and 1. Every other case
        /// takes the outer lane for the new direction.
        /// </summary>
        public AIPath GetNext(int currentLane)
        {
            NTRoadInfo.NTRoadExit[] exits = Direction ? Road.EndRoadExits : Road.StartRoadExits;
            if (exits == null || exits.Length == 0)
            {
                return null;
            }
            NTRoadInfo.NTRoadExit re = exits[UnityEngine.Random.Range(0, exits.Length)];

            AIPath newPath = new AIPath(re.Road);
            newPath.Direction = re.Direction;

            bool laneAssigned = false;
            if (Road.nLanes > 1 && re.Road.nLanes > 1 && Road.IsOnlyOneDirection() && re.Road.IsOnlyOneDirection())
            {
                laneAssigned = true;
                if (Road.GetDirection(currentLane) == re.Road.GetDirection(currentLane))
                {
                    newPath.Lane = currentLane;
                }
                else
                {
                    newPath.Lane = currentLane == 0 ? 1 : 0;
                }
            }

            if (!laneAssigned)
            {
                newPath.Lane = re.Road.GetOuterLaneFromDirection(newPath.Direction);
            }

            return newPath;
        }
    }

    /// <summary>
    /// Result of one MoveOnPath call: the target point for this frame and the SplineObjects met
    /// within the detection distance.
    /// </summary>
    [System.Serializable]
    public class SplineSearchData
    {
        public SSDDataTarget Target;
        public List<SSDDataObstacle> Obstacles;
        public float AngleVariation;
        /// <summary>
        /// Distance left to cover: the detection distance minus the distance walked, or, when no
        /// target was placed, the target distance minus the distance before the last step.
        /// </summary>
        public float TargetDistanceRemainder;

        /// <summary>
        /// Point on the route where this frame's movement ends. SplineIndex counts paths beyond
        /// SelectedPaths[0], so a value above 0 means the car has crossed onto the next road.
        /// </summary>
        [System.Serializable]
        public class SSDDataTarget
        {
            public float T;
            public Vector3 Pos;
            public int SplineIndex;
        }

        /// <summary>
        /// Object found along the route. PDistance is the distance walked before the object was
        /// passed, or a direct distance for objects met at the very start.
        /// </summary>
        [System.Serializable]
        public class SSDDataObstacle
        {
            public SplineObject SObject;
            public float PDistance;
            public int SplineIndex;
            public int OwnLane;

            /// <summary>
            /// A FilteredLane of -1 matches every lane, so such objects block all lanes.
            /// </summary>
            public bool IsSameLane()
            {
                return SObject.FilteredLane == -1 || SObject.FilteredLane == OwnLane;
            }
        }
    }

    /// <summary>
    /// Dot-product magnitude below which the next road counts as straight ahead in
    /// GetNextDirectionAtCrossing.
    /// </summary>
    public float minDotDirectionDeviance = 0.1f;
    private float dotProduct;

    protected SplineObject mSplineObject = null;
    protected bool mSplineObjectInitialized = false;
    protected Transform mTrans;

    public NTRoadInfo CurrentRoad;
    public bool CurrentDirection = true;
    public int CurrentLane = 0;
    public List<AIPath> SelectedPaths;

    /// <summary>
    /// Normalized position on the spline of SelectedPaths[0], kept between frames and passed to
    /// MoveOnPath as the start.
    /// </summary>
    public float T;
    public float DetectionDistance = 50f;
    public float MaxSpeed = 10f;
    public float SpeedRot = 10f;
    public float TargetMaxDistance = 12f;
    public float TargetSpeed = 10f;
    public float CurrentSpeed = 0;
    /// <summary>
    /// Each read returns a new random value, so two reads in a row can differ.
    /// </summary>
    public float SpeedVariance { get { return UnityEngine.Random.Range(SPEED_VARIANCE_MIN, SPEED_VARIANCE_MAX); } }

    public EnumDriveState driveState = EnumDriveState.Driving;
    public SplineSearchData mSSD = null;
    /// <summary>
    /// Nearest blocking object ahead in the car's lane, chosen at the end of each drive frame and
    /// acted on in the next.
    /// </summary>
    public SplineSearchData.SSDDataObstacle mNextObstacle = null;
    /// <summary>
    /// Squared threshold for the current obstacle type, set each frame and used by the gizmos to
    /// color the obstacle line.
    /// </summary>
    public float SqrDistanceToObstacle = 0f;
    public float TimePausedAfterBlock = 0f;

    public bool DrawSpline = false;

    public Vector3 targetPos;
    public Quaternion targetRot;
    protected Vector3 mLastPosition;
    protected float mStuckTimer;

    private SplineSearchData.SSDDataObstacle mNearestSpeedSign;

    protected MainPointData mMPD;
    /// <summary>
    /// Counts down to the next CheckChangeToRightLane attempt.
    /// </summary>
    protected float mOvertakeTimer = 1f;

    /// <summary>
    /// While this list is non-empty, UpdateLogicDrive zeroes CurrentSpeed each frame.
    /// </summary>
    protected List<Collider> mCollidersDetected;

    //////////////////// SETUP

    protected void Awake()
    {
        // Cached before Init runs, since Init and every drive frame move the car through mTrans.
        mTrans = transform;
        SelectedPaths = new List<AIPath>();

        // Reuses an existing SplineObject or adds one; it is the car's entry in AIManager's
        // per-road object lists.
        if(mSplineObject == null)
        {
            mSplineObject = GetComponent<SplineObject>();
            if(mSplineObject == null)
            {
                mSplineObject = gameObject.AddComponent<SplineObject>();
            }
        }

        // Stop object for traffic lights
        if(GetComponent<StopAICarObject>() == null)
        {
            gameObject.AddComponent<StopAICarObject>();
        }

        mCollidersDetected = new List<Collider>();
    }

	// Use this for initialization
	protected void Start () {
        // Clearing both makes the car start without an obstacle until the first drive frame fills
        // them.
        mNextObstacle = null;
        mSSD = null;
	}
    
    //////////////////// STARTUP INITIALIZATION

    public void Init(int _roadID, bool _forwardDirection, float _t, int _lane)
    {
        // Must run after Awake, since it uses mTrans and SelectedPaths. It places the car at T on
        // the road, shifts it sideways by the lane offset, and starts it frozen at full target
        // speed.
        NTRoadInfo road = NTNodeDatabaseManager.Inst.RoadsFetched[_roadID];
        float pos = _t;
        SetRoad(road, _forwardDirection, pos, _lane);

        mTrans.position = CurrentRoad.spline.Interp(pos, EasingType.Linear, true, true);
        float laneOffset = CurrentRoad.GetLaneOffset(CurrentLane);
        // The lane offset is applied along the spline's XZ tangent turned 90 degrees, so the sign
        // of the offset decides which side of the centre line the car sits on.
        mTrans.position += (SelectedPaths[0].Spline.Velocity(T, EasingType.Linear, true, true).ToVector2_XZ().normalized.Perpendicular().normalized * laneOffset).ToVector3_XZ();
        AttachToGround();
        mTrans.position += new Vector3(0, -3, 0);
        driveState = EnumDriveState.Driving;
        // The Rigidbody stays frozen while driving because movement is done by setting the
        // transform directly.
        EnableFrozenMode();
        CurrentSpeed = TargetSpeed;
    }

    public void SetRoad(NTRoadInfo _road, bool _forwardDirection, float _tPos, int _lane)
    {
        // Replacing the list drops any planned route; MoveOnPath rebuilds it through GetNext as
        // the car moves.
        SelectedPaths = new List<AIPath>();
        AIPath selPath = new AIPath(_road);
        selPath.Lane = _lane;
        selPath.Direction = _forwardDirection;
        SelectedPaths.Add(selPath);
        T = _tPos;
        SetCurrentVarsFromPath();
    }

    public void SetLayer(int _newLayer)
    {
        // Applies the layer to every descendant, then to the root.
        gameObject.transform.TraverseAndApplyAction(x => x.gameObject.layer = _newLayer);
        gameObject.layer = _newLayer;
    }

    protected void SetSplineObject()
    {
        // The first call registers the SplineObject with its road, lane and T; later calls only
        // move it to another road.
        if(!mSplineObjectInitialized)
        {
            mSplineObjectInitialized = true;
            mSplineObject.Initialize(SplineObjectType.Car, CurrentRoad, CurrentLane, T);
        }
        else
        {
            mSplineObject.ChangeRoad(CurrentRoad, CurrentLane, T);
        }
    }

    protected void SetCurrentVarsFromPath()
    {
        // Copies road, lane and direction from SelectedPaths[0], so callers must make sure the
        // list is not empty.
        AIPath sPath = SelectedPaths[0];
        CurrentRoad = sPath.Road;
        CurrentLane = sPath.Lane;
        CurrentDirection = sPath.Direction;
        SetSplineObject();
    }

    private void Update()
    {
        UpdateAI();
    }

    protected void UpdateAI()
    {
        switch (driveState)
        {
            case EnumDriveState.Driving:
                UpdateLogicDrive();
                break;
            case EnumDriveState.Crashed:
                UpdateLogicCrash();
                break;
            case EnumDriveState.Idle:
                UpdateLogicIdle();
                break;
            default:
                Debug.LogError("State: " + driveState + " not defined", gameObject);
                break;
        }

        // Despawn object if the distance with the player is too great
        if((AIManager.Inst.PlayerGO.transform.position - mTrans.position).sqrMagnitude > AIManager.Inst.DespawnDistance * AIManager.Inst.DespawnDistance)
        {
            // Squared values are compared to avoid a square root; with a DespawnDistance of 100,
            // the car is released beyond 100 units.
            AIManager.Inst.MarkAsNotUsed(this);
        }
    }

    protected void ObstacleDetectionLogic()
    {
        // Records whether last frame's obstacle was a car or player that held TargetSpeed below
        // MaxSpeed, so the release of that block can start a pause.
        bool wasBlockedByCarBefore = false;
        if (mNextObstacle != null && mNextObstacle.SObject != null)
        {
            if (mNextObstacle.SObject.SOType == SplineObjectType.Car || mNextObstacle.SObject.SOType == SplineObjectType.Player)
            {
                if (TargetSpeed < MaxSpeed)
                {
                    wasBlockedByCarBefore = true;
                }
            }
        }

        // The scan rebuilds both from mSSD, which MoveOnPath filled this frame.
        mNextObstacle = null;
        mNearestSpeedSign = null;

        for (int i = 0; i < mSSD.Obstacles.Count; i++)
        {
            SplineSearchData.SSDDataObstacle so = mSSD.Obstacles[i];

            // Skip objects in different lanes
            if (!so.IsSameLane())
            {
                continue;
            }

            switch (so.SObject.SOType)
            {
                case SplineObjectType.Car:
                    // A car's own SplineObject also shows up in its scan and must not block
                    // itself.
                    if (so.SObject.gameObject != gameObject)
                    {
                        TrySetObstacle(so);
                    }
                    break;
                case SplineObjectType.Player:
                    TrySetObstacle(so);
                    break;
                case SplineObjectType.TrafficLight:
                    TrafficLight tl = so.SObject.gameObject.GetComponent<TrafficLight>();
                    // Any light state other than Green counts as an obstacle.
                    if (tl.CurrentState != TrafficLight.TrafficLightStates.Green)
                    {
                        TrySetObstacle(so);
                    }
                    break;
                case SplineObjectType.SpeedSign:
                    // Speed signs never block; only the nearest one by PDistance is kept.
                    if (mNearestSpeedSign == null || so.PDistance < mNearestSpeedSign.PDistance)
                    {
                        mNearestSpeedSign = so;
                    }
                    break;
                case SplineObjectType.SpeedTrap:
                    break;
                case SplineObjectType.Undefined:
                    Debug.Log("Detected undefined object!");
                    break;
                default:
                    Debug.LogWarning("Type " + so.SObject.SOType + " not implemented!");
                    break;
            }
        }

        // Example: following a slower car ends this frame, so TimePausedAfterBlock becomes 2. For
        // two seconds the speed cap then stays at or below the target held when the block ended.
        if(wasBlockedByCarBefore && mNextObstacle == null)
        {
            TimePausedAfterBlock = TIME_WAITING_AFTER_CAR_UNBLOCKS;
        }
    }

    protected void UpdateLogicDrive()
    {
        float dt = Time.deltaTime;
        Vector3 currentPos = transform.position;

        // Snapshot of last frame's target; the pause below caps the new limit to it.
        float targetSpeed = TargetSpeed;

        // Slow down for speed sign
        if (mNearestSpeedSign != null && mNearestSpeedSign.SObject != null && (mNearestSpeedSign.PDistance * mNearestSpeedSign.PDistance) < 3f)
        {
            // Within about 1.7 units of the nearest speed sign (PDistance squared under 3),
            // MaxSpeed becomes the sign's AI speed plus a random -1..2. It keeps that value until
            // another sign changes it.
            MaxSpeed = mNearestSpeedSign.SObject.GetComponent<SpeedSign>().GetAISpeed + SpeedVariance;
        }

        float maxSpeed = MaxSpeed;

        SqrDistanceToObstacle = 0f;
        // mNextObstacle comes from the previous frame's scan, so reactions lag by one frame.
        if (mNextObstacle != null && mNextObstacle.SObject != null)
        {
            switch (mNextObstacle.SObject.SOType)
            {
                case SplineObjectType.Car:
                    SplineCarAIController scController = mNextObstacle.SObject.gameObject.GetComponent<SplineCarAIController>();
                    // Car bands by PDistance: under about 6.35 units, slow down and try the other
                    // lane; under about 7.8, slow down; under 11, match the other car's
                    // TargetSpeed if it is lower.
                    SqrDistanceToObstacle = BLOCK_DISTANCE_PLAYER;
                    if (mNextObstacle.PDistance * mNextObstacle.PDistance * 3f < SqrDistanceToObstacle)
                    {
                        if (UnityEngine.Random.Range(0f, 1f) > occurrenceHorn)
                        {
                            PlaySound(hornSFX, 1f, "channel_sfx");
                        }
                        // The cap is TargetSpeed times 0.91 raised to dt*30, a decay of about 4.6
                        // percent per frame at 60 fps while the car stays this close.
                        maxSpeed = TargetSpeed * Mathf.Pow((1f - ACCELERATION_FACTOR), dt * MAX_DISTANCE_OVERTAKE_LOOKRIGHT);
                        CheckChangeToLeftLane();
                    }
                    else if (mNextObstacle.PDistance * mNextObstacle.PDistance * 2f < SqrDistanceToObstacle)
                    {
                        maxSpeed = TargetSpeed * Mathf.Pow((1f - ACCELERATION_FACTOR), dt * MAX_DISTANCE_OVERTAKE_LOOKRIGHT);
                    }
                    else if (mNextObstacle.PDistance * mNextObstacle.PDistance < SqrDistanceToObstacle)
                    {
                        if (maxSpeed >= scController.TargetSpeed)
                        {
                            maxSpeed = scController.TargetSpeed;
                        }
                    }
                    break;
                case SplineObjectType.Player:
                    SqrDistanceToObstacle = BLOCK_DISTANCE_PLAYER;
                    if (mNextObstacle.PDistance * mNextObstacle.PDistance < SqrDistanceToObstacle)
                    {
                        maxSpeed = TargetSpeed * Mathf.Pow((1f - ACCELERATION_FACTOR), dt * MAX_DISTANCE_OVERTAKE_LOOKRIGHT);
                        // The horn needs the player very close (under about 6.35 units) and the
                        // player's truck wheels nearly still.
                        if (mNextObstacle.PDistance * mNextObstacle.PDistance * 3f < SqrDistanceToObstacle && Mathf.Abs(GameManager.Instance.Truck.GetComponent<Drivetrain>().wheelTireVelo) < 1f)
                        {
                            if (UnityEngine.Random.Range(0f, 1f) > occurrenceHorn)
                            {
                                PlaySound(hornSFX, 1f, "channel_sfx");
                            }
                        }
                        if (CheckChangeToLeftLane())
                        {
                            // Halving the cap slows the car while it moves across into the other
                            // lane.
                            maxSpeed /= 2f;
                        }
                    }
                    break;
                case SplineObjectType.TrafficLight:
                    SqrDistanceToObstacle = BLOCK_DISTANCE_TRAFFICLIGHT;
                    if (mNextObstacle.PDistance * mNextObstacle.PDistance < SqrDistanceToObstacle)
                    {
                        // Inside 5 units of a non-green light the limit drops to 0, and
                        // CurrentSpeed then decays toward it.
                        maxSpeed = 0f;
                    }
                    break;
                case SplineObjectType.Undefined:
                    Debug.LogError("Undefined type of obstacle! " + mNextObstacle.SObject.SOType);
                    UpdateLogicCrash();
                    break;
            }
        }

        mOvertakeTimer -= Time.deltaTime;
        // Every second, the car tries to move back to the other lane if it is clear.
        if (mOvertakeTimer <= 0f)
        {
            CheckChangeToRightLane();
            mOvertakeTimer = OVERTAKE_MAX_TIMER;
        }

        // Keep delay on pedal up
        if (TimePausedAfterBlock > 0f)
        {
            TimePausedAfterBlock -= dt;
            // Keeps the limit from rising during the pause, which eases the pull-away after a
            // blocking car leaves.
            maxSpeed = Mathf.Min(maxSpeed, targetSpeed);
        }

        // Handle Acceleration/Deceleration
        if (CurrentSpeed < TargetSpeed)
        {
            // Speed moves toward TargetSpeed geometrically: starting at 5 with a target of 10, one
            // frame at 60 fps gives about 5.22. The floor of 0.01 lets a stopped car start again,
            // because a product with zero stays zero.
            CurrentSpeed = Mathf.Clamp(CurrentSpeed * Mathf.Pow((1f + ACCELERATION_FACTOR), dt* MAX_DISTANCE_OVERTAKE_LOOKRIGHT), 0.01f, TargetSpeed);
        }
        else if (CurrentSpeed > TargetSpeed)
        {
            // Decelerating never undershoots TargetSpeed.
            CurrentSpeed = Mathf.Clamp(CurrentSpeed * Mathf.Pow((1f - ACCELERATION_FACTOR), dt* MAX_DISTANCE_OVERTAKE_LOOKRIGHT), TargetSpeed, CurrentSpeed);
        }

        if (mCollidersDetected.Count > 0)
        {
            CurrentSpeed = 0f;
        }

        // TargetSpeed takes the frame's limit only after the speed step, so the car eases toward a
        // new limit on the next frame. When colliderDetected is set, a full stop overrides it
        // instead and CurrentSpeed halves every frame.
        if (!colliderDetected) {
          TargetSpeed = maxSpeed;
        } else {
          TargetSpeed = 0f;
          CurrentSpeed = CurrentSpeed * 0.5f;
        }

        // Translate
        if (SelectedPaths.Count > 0)
        {
            // Walks CurrentSpeed*dt along the route for the target and DetectionDistance for
            // obstacles. The list is passed by ref because MoveOnPath may append paths.
            mSSD = MoveOnPath(ref SelectedPaths, T, CurrentSpeed * dt, DetectionDistance);
        }
        else
        {
            AIManager.Inst.MarkAsNotUsed(this);
            return;
        }

        // The target crossed into the next path, so the car now belongs to that road. With no path
        // left the car has reached a dead end and is released.
        if (mSSD.Target.SplineIndex > 0)
        {
            SelectedPaths.RemoveAt(0);
            if(SelectedPaths.Count > 0)
            {
                SetCurrentVarsFromPath();
            }
            else
            {
                AIManager.Inst.MarkAsNotUsed(this);
                return;
            }
        }

        // A target more than 10 units away is pulled back to 10 units in its direction, bounding
        // the steering jump.
        if ((mSSD.Target.Pos - currentPos).sqrMagnitude > 100f)
        {
            // Clamp target
            mSSD.Target.Pos = Vector3.MoveTowards(currentPos, mSSD.Target.Pos, 10f);
        }

        targetPos = mSSD.Target.Pos;
        T = mSSD.Target.T;

        // Adjust Pos for lane
        float laneOffset = CurrentRoad.GetLaneOffset(CurrentLane);
        // Same sideways lane shift as in Init, using the tangent at the new T.
        targetPos += (SelectedPaths[0].Spline.Velocity(T, EasingType.Linear, true, true).ToVector2_XZ().normalized.Perpendicular().normalized * laneOffset).ToVector3_XZ();

        float sqrDistanceToTarget = (targetPos - currentPos).sqrMagnitude;
        // The car moves faster toward a far target: with TargetMaxDistance 12, a target 6 units
        // away gives 0.5 + 36/144 = 0.75 times CurrentSpeed, and one 12 units away gives 1.5
        // times.
        float accel = 0.5f + sqrDistanceToTarget / (TargetMaxDistance * TargetMaxDistance);
        Vector3 newPos = (currentPos + CurrentSpeed * Time.deltaTime * ((targetPos - currentPos).normalized * accel));
        mTrans.Translate(newPos - currentPos, Space.World);

        // Rotate
        if ((targetPos - currentPos).sqrMagnitude > 0.1f)
        {
            // LookRotation is skipped for very close targets, where the direction is unreliable or
            // zero, and the last rotation is kept.
            targetRot = Quaternion.LookRotation(targetPos - currentPos, Vector3.up);
        }
        // The Slerp factor SpeedRot*dt, about 0.17 at 10 and 60 fps, turns a fraction of the
        // remaining angle each frame.
        Quaternion newRot = Quaternion.Slerp(mTrans.rotation, targetRot, SpeedRot * dt);
        mTrans.rotation = newRot;

        // Scanning last means the obstacle found here drives next frame's speed cap.
        // UpdateTPosition then publishes the new T and lane to AIManager.
        ObstacleDetectionLogic();
        mSplineObject.UpdateTPosition(T, CurrentLane);
    }

    protected void UpdateLogicCrash()
    {
        // Still means moving less than about 0.03 units since the previous frame. mLastPosition is
        // refreshed at the end of every call, so this is a per-frame check, and three seconds of
        // such frames release the car.
        if ((mTrans.position - mLastPosition).sqrMagnitude < STUCK_EPSILON)
        {
            mStuckTimer -= Time.deltaTime;
            if(mStuckTimer <= 0f)
            {
                AIManager.Inst.MarkAsNotUsed(this);
            }
        }
        else
        {
            mLastPosition = transform.position;
            // Any movement restarts the three-second countdown.
            mStuckTimer = STUCK_MAX_TIMER;
            // Registration logic
            if (mMPD == null)
            {
                mMPD = new MainPointData();
            }

            // A moving wreck is projected onto the road network. On a road it stays registered and
            // its T, lane or road are updated; off road it is unregistered so other cars do not
            // brake for it.
            mMPD.UpdateProjection(mTrans.position);
            if (mMPD.IsValid)
            {
                if (mMPD.IsInsideOfRoad)
                {
                    // Register in AI Manager if not already
                    mSplineObject.RegisterInAIManager();
                    if (mMPD.Road.Index == mSplineObject.Road.Index)
                    {
                        mSplineObject.UpdateTPosition(mMPD.T, mMPD.Lane);
                    }
                    else
                    {
                        mSplineObject.ChangeRoad(mMPD.Road, mMPD.Lane, mMPD.T);
                    }
                }
                else if (!mMPD.IsInsideOfRoad)
                {
                    // Deregister from AI Manager to avoid false positive detections
                    mSplineObject.UnRegisterInAIManager();
                }
            }
        }

        mLastPosition = mTrans.position;
    }

    protected void UpdateLogicIdle()
    {
    }

    private void TrySetObstacle(SplineSearchData.SSDDataObstacle _so)
    {
        // Distance in T along the travel direction, where positive means ahead. Only objects ahead
        // are kept, and of those the nearest. For example, at T 0.4 in reverse, an object at 0.3
        // gives 0.1 and counts as ahead.
        float distance = (_so.SObject.TPosition - T) * (CurrentDirection ? 1f : -1f);

        if (distance > 0)
        {
            if (mNextObstacle != null)
            {
                float prevDistance = (mNextObstacle.SObject.TPosition - T) * (CurrentDirection ? 1f : -1f);
                if (distance < prevDistance)
                {
                    mNextObstacle = _so;
                }
            }
            else
            {
                mNextObstacle = _so;
            }
        }
    }

    protected SplineSearchData MoveOnPath(ref List<AIPath> _splines, float _startPathPos, float _targetDistance, float _maxDistance, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        // Samples the route in steps of SMOOTHNESS_FACTOR spline units, summing point-to-point
        // lengths. The first sample past _targetDistance fixes the frame's target, and each object
        // passed is recorded with the length walked so far. The walk stops beyond _maxDistance, at
        // a dead end or at the iteration cap; crossing a path end moves to the next entry in
        // _splines, adding one through GetNext when needed.
        SplineSearchData sData = new SplineSearchData();

        // Prepare Target
        float pos = Mathf.Clamp01(_startPathPos);
        AIPath sPath = _splines[0];
        Spline spline = sPath.Spline;
        Vector3 currentPos = spline.Interp(pos, ease, easeIn, easeOut);
        Vector3 previousPos = currentPos;

        float direction = sPath.Direction ? 1 : -1;
        // Example: Size 200 going forward gives +0.02 T per sample; going in reverse gives -0.02.
        float targetPosAdd = direction * SMOOTHNESS_FACTOR * (1f / spline.Size);

        float currentTraveledDistance = 0f;
        float plusDistance = 0f;
        float maxDistance = Mathf.Abs(_maxDistance);
        float targetDistance = Mathf.Abs(_targetDistance);

        // Lists
        sData.Obstacles = new List<SplineSearchData.SSDDataObstacle>();

        // Get current object index
        int objectIndex = AIManager.Inst.GetNextSplineObjectIndex(sPath.Road.Index, _startPathPos, direction);
        SplineObject sObject = AIManager.Inst.GetSplineObjectAt(sPath.Road.Index, objectIndex);
        int splineIndex = 0, iterationTempCounter = 0, nSegments = 0, startNodeIndex = 0;
        float tripartiteLocalT = 0;

        for (int i = 0; i < MAX_ITERATIONS_MOVING_SPLINE; ++i)
        {
            // On the first pass previousPos equals currentPos, so plusDistance is 0.
            plusDistance = (currentPos - previousPos).magnitude;
            currentTraveledDistance += plusDistance;

            // Store final target information
            if (currentTraveledDistance > targetDistance && sData.Target == null)
            {
                // The target T is interpolated inside the last step. Example: 0.3 units walked
                // before the step, a step 0.4 long and a target of 0.5 put T at the previous
                // sample plus half a step. Pos keeps the earlier sample point.
                sData.Target = new SplineSearchData.SSDDataTarget();
                sData.Target.T = pos - targetPosAdd;
                sData.Target.T += targetPosAdd * ((targetDistance - (currentTraveledDistance - plusDistance)) / plusDistance);
                sData.Target.Pos = previousPos;
                sData.Target.SplineIndex = splineIndex;
            }

            // Find object T position and iterate the index
            iterationTempCounter = 0;
            nSegments = 0;
            // Collects every object the current sample has passed in the travel direction:
            // TPosition below pos going forward, above it going in reverse.
            while (sObject != null && (pos < sObject.TPosition && !sPath.Direction || pos > sObject.TPosition && sPath.Direction))
            {
                // Create SSData Obstacle
                SplineSearchData.SSDDataObstacle sso = new SplineSearchData.SSDDataObstacle();

                // Calculate distance
                if (currentTraveledDistance - plusDistance == 0f)
                {
                    // Distance between both current t's
                    Vector3 cP1, cP2;
                    // With more than 4 nodes, both points are evaluated directly with the
                    // Catmull-Rom formula over the four nodes around their segment. Example: 7
                    // nodes give 4 segments, and T 0.6 maps to 2.4, so segment 2, local t 0.4,
                    // nodes 2 to 5. Smaller splines use spline.Interp.
                    if (spline.mNodes.Length > 4)
                    {
                        float localPos = Mathf.Clamp01(_startPathPos);
                        nSegments = spline.mNodes.Length - 3;
                        startNodeIndex = Mathf.Min(Mathf.FloorToInt(localPos * nSegments), nSegments - 1);
                        tripartiteLocalT = (localPos * nSegments) - startNodeIndex;
                        Vector3 P0 = spline.mNodes[startNodeIndex].position;
                        Vector3 P1 = spline.mNodes[startNodeIndex + 1].position;
                        Vector3 P2 = spline.mNodes[startNodeIndex + 2].position;
                        Vector3 P3 = spline.mNodes[startNodeIndex + 3].position;
                        cP1 = 0.5f * ((-P0 + 3f * P1 - 3f * P2 + P3) * (tripartiteLocalT * tripartiteLocalT * tripartiteLocalT) + (2f * P0 - 5f * P1 + 4f * P2 - P3) * (tripartiteLocalT * tripartiteLocalT) + (-P0 + P2) * tripartiteLocalT + 2f * P1);
                        localPos = Mathf.Clamp01(sObject.TPosition);
                        startNodeIndex = Mathf.Min(Mathf.FloorToInt(localPos * nSegments), nSegments - 1);
                        tripartiteLocalT = (localPos * nSegments) - startNodeIndex;
                        P0 = spline.mNodes[startNodeIndex].position;
                        P1 = spline.mNodes[startNodeIndex + 1].position;
                        P2 = spline.mNodes[startNodeIndex + 2].position;
                        P3 = spline.mNodes[startNodeIndex + 3].position;
                        cP2 = 0.5f * ((-P0 + 3f * P1 - 3f * P2 + P3) * (tripartiteLocalT * tripartiteLocalT * tripartiteLocalT) + (2f * P0 - 5f * P1 + 4f * P2 - P3) * (tripartiteLocalT * tripartiteLocalT) + (-P0 + P2) * tripartiteLocalT + 2f * P1);
                    }
                    else
                    {
                        cP1 = spline.Interp(_startPathPos, EasingType.Linear, true, true);
                        cP2 = spline.Interp(sObject.TPosition, EasingType.Linear, true, true);
                    }
                    sso.PDistance = Vector2.Distance(cP1, cP2);
                }
                else
                {
                    // Otherwise the object is given the distance walked up to the sample before it
                    // was passed.
                    sso.PDistance = currentTraveledDistance - plusDistance;
                }

                // Store information
                sso.SObject = sObject;
                sso.SplineIndex = splineIndex;
                // The recorded lane is the filtered lane, so IsSameLane can compare it with the
                // object's FilteredLane.
                sso.OwnLane = sPath.Road.GetLaneFiltered(sPath.Lane);

                sData.Obstacles.Add(sso);

                // Pick next object along the path and update distance (avoid infinite loop)
                objectIndex = sPath.Direction ? objectIndex + 1 : objectIndex - 1;
                sObject = AIManager.Inst.GetSplineObjectAt(sPath.Road.Index, objectIndex);
                iterationTempCounter++;
                // A cap of 100 objects per sample keeps a bad index sequence from hanging the
                // frame.
                if (iterationTempCounter > 100)
                {
                    Debug.LogError("INFINITE LOOP DETECTED", gameObject);
                    break;
                }
            }


            // See if there is enough
            if (currentTraveledDistance > maxDistance)
            {
                // Stopping only after the scan means objects up to the sample just past
                // maxDistance are included.
                break;
            }

            previousPos = currentPos;
            // Clamping keeps pos in 0..1 so the end-of-path test below fires exactly at the end.
            pos = Mathf.Clamp01(pos + targetPosAdd);

            // Update position
            if (nSegments > 1)
            {
                // nSegments is reset to 0 each sample and set only when the start-distance branch
                // ran, so the direct formula is used on that sample alone; other samples use
                // spline.Interp.
                float localPos = Mathf.Clamp01(pos);
                nSegments = spline.mNodes.Length - 3;
                startNodeIndex = Mathf.Min(Mathf.FloorToInt(localPos * nSegments), nSegments - 1);
                tripartiteLocalT = (localPos * nSegments) - startNodeIndex;
                Vector3 P0 = spline.mNodes[startNodeIndex].position;
                Vector3 P1 = spline.mNodes[startNodeIndex + 1].position;
                Vector3 P2 = spline.mNodes[startNodeIndex + 2].position;
                Vector3 P3 = spline.mNodes[startNodeIndex + 3].position;
                currentPos = 0.5f * ((-P0 + 3f * P1 - 3f * P2 + P3) * (tripartiteLocalT * tripartiteLocalT * tripartiteLocalT) + (2f * P0 - 5f * P1 + 4f * P2 - P3) * (tripartiteLocalT * tripartiteLocalT) + (-P0 + P2) * tripartiteLocalT + 2f * P1);
            }
            else
            {
                currentPos = spline.Interp(pos, EasingType.Linear, true, true);
            }

            // Next Spline loop
            if ((direction > 0f && pos >= 1f) || (direction < 0f && pos <= 0f))
            {
                // On reaching the end in the travel direction, the walk continues on the next path
                // from its starting end. When SelectedPaths is used up, a random exit is taken and
                // appended, so the route keeps extending as the car drives.
                splineIndex++;
                // Update variables
                if (splineIndex < _splines.Count)
                {
                    sPath = _splines[splineIndex];
                }
                else
                {
                    sPath = sPath.GetNext(CurrentLane);
                    if (sPath == null)
                    {
                        // A dead end stops the walk, and the target falls back to the last sample.
                        break;
                    }
                    _splines.Add(sPath);
                }
                spline = sPath.Spline;
                // Forward paths start at T 0, reverse paths at T 1.
                pos = sPath.Direction ? 0f : 1f;
                direction = sPath.Direction ? 1f : -1f;
                targetPosAdd = direction * SMOOTHNESS_FACTOR * (1f / spline.Size);

                // Update object
                objectIndex = AIManager.Inst.GetNextSplineObjectIndex(sPath.Road.Index, pos, direction);
                sObject = AIManager.Inst.GetSplineObjectAt(sPath.Road.Index, objectIndex);
            }

            if (i >= MAX_ITERATIONS_MOVING_SPLINE - 1)
            {
                Debug.LogError("Max Iterations reached! " + maxDistance, gameObject);
            }
        }

        sData.TargetDistanceRemainder = maxDistance - currentTraveledDistance;

        // No target means the route ended or the cap was hit before the frame's distance, so the
        // car aims at the last sample point.
        if (sData.Target == null)
        {
            sData.TargetDistanceRemainder = targetDistance - (currentTraveledDistance - plusDistance);
            sData.Target = new SplineSearchData.SSDDataTarget();
            sData.Target.T = pos;
            sData.Target.Pos = previousPos;
            sData.Target.SplineIndex = splineIndex;
        }

        return sData;
    }

    protected void AttachToGround()
    {
    }

    public void AddColliderDetected(Collider _col)
    {
    }

    public void RemoveColliderDetected(Collider _col)
    {
    }

    private void OnTriggerEnter(Collider c)
    {
        // Entering a trigger tagged MagicFade fades the car out over one second; leaving it fades
        // the car back in.
        if (c.gameObject.CompareTag("MagicFade"))
        {
            StartCoroutine(FadeMeOut());
        }
    }

    private void OnTriggerExit(Collider c)
    {
        if (c.gameObject.CompareTag("MagicFade"))
        {
            StartCoroutine(FadeMeIn());
        }
    }

    protected virtual void OnCollisionEnter(Collision _collision)
    {
        // Only the first collision counts; later ones while crashed are ignored.
        if(driveState != EnumDriveState.Crashed)
        {
            driveState = EnumDriveState.Crashed;
            // Physics takes over: constraints are cleared, gravity is turned on, and every child
            // is moved to layer 13.
            DisableFrozenMode();
            SetLayer(13);

            // Delete objects outside of the view
            MeshRenderer mr = GetComponentInChildren<MeshRenderer>();
            // A crash the main camera cannot see, or a car without a MeshRenderer, is released at
            // once instead of being kept as a wreck.
            if(mr == null || !CameraHelper.IsInMainCameraView(mr.bounds))
            {
                Debug.LogWarning("Crash happened outside of view, deleting car");
                AIManager.Inst.MarkAsNotUsed(this);
            }
            else
            {
                // Range(0,2) on ints returns 0 or 1, so each crash sound is picked half of the
                // time.
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    PlaySound(SoundManager.Sounds.Car_Crash_Debirs, 1f, "channel_sfx");
                }
                else
                {
                    PlaySound(SoundManager.Sounds.Car_Crash_Light, 1f, "channel_sfx");
                }
            }
            if (DebugHelper.IsCheatsEnabled && DataManager.Instance.settings.specials[3])
            {
                GetComponent<Rigidbody>().AddForce(0f, 1000f, 0f);
            }
        }
    }

    protected void EnableFrozenMode()
    {
        // Freezes all position and rotation axes and disables gravity, so the body ignores physics
        // while the script moves the transform.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        GetComponent<Rigidbody>().useGravity = false;
    }

    protected void DisableFrozenMode()
    {
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        GetComponent<Rigidbody>().useGravity = true;
    }

    public void DestroyDetectionSafe()
    {
        // Fades the car out and sinks it before destroying it. This runs as a coroutine on this
        // object, so it stops if the object is deactivated.
        StartCoroutine(DestroyAnimation());
    }

    private System.Collections.IEnumerator FadeMeOut()
    {
        // Fade out
        CarFade carFade = gameObject.GetComponent<CarFade>();
        carFade.StartFade(true);
        float alpha = 1f;
        do
        {
            // Alpha drops by dt per frame and reaches 0 after one second; the clamp makes the loop
            // end exactly at 0.
            alpha -= Time.deltaTime / 1f;
            if (alpha < 0f)
            {
                alpha = 0f;
            }
            carFade.ApplyAlpha(alpha);
            yield return null;
        } while (alpha > 0f);
    }

    private System.Collections.IEnumerator FadeMeIn()
    {
        // Fade in
        CarFade carFade = gameObject.GetComponent<CarFade>();
        carFade.StartFade(true);
        float alpha = 0f;
        do
        {
            // Mirror of the fade out: alpha rises by dt per frame and is clamped to end exactly at
            // 1.
            alpha += Time.deltaTime / 1f;
            if (alpha > 1f)
            {
                alpha = 1f;
            }
            carFade.ApplyAlpha(alpha);
            yield return null;
        } while (alpha < 1f);
    }

    private System.Collections.IEnumerator DestroyAnimation()
    {
        // Fade out
        CarFade carFade = gameObject.GetComponent<CarFade>();
        carFade.StartFade(true);
        float alpha = 1f;
        do
        {
            alpha -= Time.deltaTime / 1f;
            if (alpha < 0f)
            {
                alpha = 0f;
            }
            carFade.ApplyAlpha(alpha);
            yield return null;
        } while (alpha != 0f);


        // Move down and destroy
        float startY = transform.position.y;
        Vector3 endPos = new Vector3(transform.position.x, startY - 5f, transform.position.z);
        EnableFrozenMode();
        GetComponent<Rigidbody>().isKinematic = true;
        while (transform.position.y > startY - 5f + 0.5f)
        {
            // Lerp with factor dt closes a share of the remaining gap each frame, so the drop
            // slows as it goes. Covering 4.5 of the 5 units takes about 2.3 seconds, after which
            // the object is destroyed.
            transform.position = Vector3.Lerp(transform.position, endPos, 1f * Time.deltaTime);
            yield return null;
        }
        Destroy(gameObject);
    }

    public CarDirection GetNextDirectionAtCrossing()
    {
        // The result stays straight unless a next path exists. Otherwise it picks the end of the
        // next road nearest the car, takes the direction from that end node to its neighbour, and
        // compares it with the car's right vector. Example: a dot of 0.7 gives right, -0.7 gives
        // left, and 0.05 gives straight with the default threshold of 0.1. The next road needs at
        // least two nodes.
        CarDirection direction = CarDirection.straight;
        if (SelectedPaths.Count > 1)
        {
            var roadNodes = SelectedPaths[1].Road.Nodes;
            var roadFirstNode = roadNodes[0];
            var roadLastNode = roadNodes[roadNodes.Length - 1];

            var disFirstNode = (transform.position - roadFirstNode.position).sqrMagnitude;
            var disLastNode = (transform.position - roadLastNode.position).sqrMagnitude;

            NTNodeInfo endNode = null;
            NTNodeInfo firstRoadNode = null;

            if (disFirstNode < disLastNode)
            {
                endNode = roadFirstNode;
                firstRoadNode = roadNodes[1];
            }
            else
            {
                endNode = roadLastNode;
                firstRoadNode = roadNodes[roadNodes.Length - 2];
            }

            dotProduct = Vector3.Dot((firstRoadNode.position - endNode.position).normalized, transform.right);
            if (Mathf.Abs(dotProduct) > minDotDirectionDeviance)
            {
                if (dotProduct > minDotDirectionDeviance)
                {
                    direction = CarDirection.right;
                }
                else
                {
                    direction = CarDirection.left;
                }
            }
        }

        // The result is also kept in nextDirection, and the dot product in dotProduct for the
        // gizmo.
        nextDirection = direction;
        return direction;
    }
    public void Wait()
    {
      // Only TargetSpeed is zeroed; the next drive frame overwrites it with that frame's limit.
      TargetSpeed = 0;
    }

    public void ChangeToLane(int lane)
    {
        // mSSD exists only after the first drive frame, and ChangeToLane re-runs obstacle
        // detection on its obstacles.
        if (mSSD != null)
        {
            AIPath sPath = SelectedPaths[0];
            CurrentLane = lane;
            sPath.Lane = CurrentLane;

            mSplineObject.ChangeLane(lane);

            // Clearing first drops the old lane's obstacle, so no after-block pause starts from
            // it.
            mNextObstacle = null;
            ObstacleDetectionLogic();
        }
        else
        {
          Debug.LogWarning("SplineCarAIController: ChangeToLane: unable to change the lane");
        }
    }

    protected bool CheckClosestCarOnLane(int lane, float sign, float maxDistanceSq)
    {
        bool laneOccupied = false;
        AIPath sPath = SelectedPaths[0];

        // Asks AIManager for the nearest car on the given lane from T in the direction of sign; -1
        // means none was found.
        int testIndex = AIManager.Inst.GetNextSplineObjectIndex_CarOnLane(sPath.Road.Index, T, sign, lane);
        if (testIndex != -1)
        {
            SplineObject nextObj = AIManager.Inst.GetSplineObjectAt(sPath.Road.Index, testIndex);
            if (nextObj)
            {
                float myDistanceToObject = 0f;
                if(nextObj.SOType == SplineObjectType.Player)
                {
                    // Changed to compute the delta with the parent of the CarController because the CBBody (child of the car) can be rotated (head on side) and the local position will be different from the one of the object itself. The local position is relative to the parent of the body, not the body itself.
                    myDistanceToObject = (transform.localPosition - nextObj.transform.parent.parent.localPosition).sqrMagnitude;
                }
                else
                {
                    myDistanceToObject = (transform.localPosition - nextObj.transform.localPosition).sqrMagnitude;
                }

                // maxDistanceSq is squared, so 50*50 means within 50 units.
                if (myDistanceToObject < maxDistanceSq)
                {
                    laneOccupied = true;
                }
            }
        }

        return laneOccupied;
    }

    protected bool CheckChangeToLeftLane()
    {
        bool laneChanged = false;

        if (SelectedPaths.Count != 0)
        {
            AIPath m = SelectedPaths[0];

            // Check only one lane (for now)
            if (m.Road.nLanes == 2 && m.Road.IsOnlyOneDirection())
            {
                // On a two-lane one-way road, lane 0 is treated as the left lane going forward and
                // lane 1 going in reverse. From that lane the car moves to the other lane when no
                // car is found within 50 units in the distSign direction. The method returns
                // whether the car moved.
                int leftLane = m.Direction ? 0 : 1;
                if (m.Lane == leftLane)
                {
                    // Check right lane is safe (no cars near and not in front)
                    float distSign = m.Direction ? -1f : 1f;
                    int rightlane = m.Direction ? 1 : 0;

                    if (!CheckClosestCarOnLane(rightlane, distSign, 50 * 50))
                    {
                        ChangeToLane(rightlane);
                        laneChanged = true;
                    }
                }
            }
        }

        return laneChanged;
    }

    protected bool CheckChangeToRightLane()
    {
        bool laneChanged = false;

        if (SelectedPaths.Count != 0)
        {
            AIPath m = SelectedPaths[0];

            // Check only one lane (for now)
            if (m.Road.nLanes == 2 && m.Road.IsOnlyOneDirection())
            {
                // Moving back needs the other lane clear within 30 units on both sides, then
                // passing a random gate.
                int rightLane = m.Direction ? 1 : 0;
                if (m.Lane == rightLane)
                {
                    // Check left lane is safe (no cars near and not in front)
                    float distSign = m.Direction ? -1f : 1f;
                    int leftLane = m.Direction ? 0 : 1;

                    if (!CheckClosestCarOnLane(leftLane, distSign, 30 * 30))
                    {
                        distSign = m.Direction ? 1f : -1f;
                        if (!CheckClosestCarOnLane(leftLane, distSign, 30 * 30))
                        {
                          // Chance of lane change, we wait to act 
                          float finalMaxSpeed = (CurrentSpeed - BLOCK_DISTANCE_TRAFFICLIGHT) / 5f;
                          float ratio = UnityEngine.Random.Range(0f, 1f);
                          float finalCheckSpeed = finalMaxSpeed * finalMaxSpeed * ratio;
                          if (finalCheckSpeed < 0.05f) {
                            ChangeToLane(leftLane);
                            laneChanged = true;
                          }
                        }
                    }
                }
            }
        }

        return laneChanged;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        // Next node to travel to
        Gizmos.DrawLine(transform.position, targetPos);
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(targetPos, 1f);

        // Check if blocked (Car Specific)
        if (mNextObstacle != null && mNextObstacle.SObject != null)
        {
            // Red when the obstacle is within the blocking distance for its type, yellow when it
            // is detected but still farther away.
            if ((mNextObstacle.PDistance * mNextObstacle.PDistance) < SqrDistanceToObstacle)
            {
                Gizmos.color = Color.red;
            }
            else
            {
                Gizmos.color = Color.yellow;
            }
            Gizmos.DrawLine(transform.position, mNextObstacle.SObject.transform.position);
        }

        
        if (DrawSpline)
        {
            Gizmos.color = Color.white;
            foreach(AIPath path in SelectedPaths)
            {
                // Draws each planned path's spline when DrawSpline is set.
                path.Road.spline.GizmoDrawCurve(100, Vector3.up);
            }
        }

        Gizmos.color = Color.blue;
        // The blue line shows the last dot product along the car's right vector.
        Gizmos.DrawLine(transform.position + Vector3.up * 2f, transform.position + Vector3.up * 2f + (transform.right * dotProduct));
    }

    public void PlaySound(SoundManager.Sounds sound, float volume, string channel)
    {
        // The AudioSource is created on first use with the sound given then; later calls reuse it
        // and ignore their sound argument.
        if (mySource == null)
        {
            // Attach new source
            mySource = SoundManager.AddSound(gameObject, sound, channel, Props.AUDIO_PRIORITIES.DEFAULT);
        }

        // A request while the source is playing is dropped, so horns do not overlap.
        if (!mySource.isPlaying)
        {
            SoundManager.PlaySound(mySource, volume, false, 0f);
        }
    }
}
