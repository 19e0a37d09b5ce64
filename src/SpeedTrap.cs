using UnityEngine;

/// <summary>
/// A SpeedTrap is basically a NTSpot that serves no gameplay purposes other than
/// feeding data to AI. It does not do anything else. Added it here to make it
/// easier to find.
/// </summary>
public class SpeedTrap : NTSpot
{
    private const float AI_SPEED_REDUCTION_FACTOR = 0.20833333f;

    [SerializeField]
    public float speedLimit; //The speed limit pulled from LE

    [SerializeField]
    public bool allLanes;

    private SplineObject mSplineObject;

    public bool drawGizmos = true;

    public float GetSpeedLimit
    {
        get { return speedLimit; }
    }

    public override NTSpotType SpotType
    {
        get
        {
            return NTSpotType.SpeedTrap;
        }
    }


    public override void Awake()
    {
        base.Awake();
    }



    protected virtual void InitializeSplineObject()
    {
        if (Application.isPlaying)
        {
            mSplineObject = GetComponent<SplineObject>();
            if (mSplineObject == null)
            {
                mSplineObject = gameObject.AddComponent<SplineObject>();
            }

            if (nodeID != 0)
            {
                NTNodeInfo nodeInfo = NTNodeDatabaseManager.Inst.DB.SafeGetNode(nodeID);
                if (nodeInfo != null)
                {
                    NTRoadInfo road = nodeInfo.Roads[0];
                    mSplineObject.Initialize(SplineObjectType.SpeedTrap, road, Lane, T);
                }
            }
        }

    }


    public override void Start()
    {
        base.Start();

        InitializeSplineObject();
        SetSpeedLimit(speedLimit + 5);
    }

    public override void ScanForRoad()
    {
        base.ScanForRoad();

        if (mMPD.IsValid && allLanes)
        {
            // If allLanes, set the lane to -1 so that all lanes checks are called into the AI.
            Lane = -1;
        }
    }

    public override void Update()
    {
        base.Update();
    }


    //Set the speed limit at run time from AI settings.
    public void SetSpeedLimit(float _newLimit)
    {
        speedLimit = _newLimit;
    }


    public override string GetSpotData()
    {
        return speedLimit.ToString();
    }


    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
    }
}
