/*
 * Tracks an object's road, T position and lane, and keeps its entry in AIManager's per-road
 * registry in step with those values. Initialize registers the object, ChangeRoad moves it to its
 * new road's list, and OnDestroy unregisters it; T and lane changes only update the fields, and
 * the manager re-sorts the lists in LateUpdate.
 */
using UnityEngine;

public class SplineObject : MonoBehaviour
{
    public NTRoadInfo Road;
    public float TPosition;
    public int Lane;

    public bool mRegisteredInAIManager;

    public SplineObjectType SOType { get; protected set; }
    /// <summary>
    /// For cars on a road that inverts lanes, the lane index is mirrored: with 4 lanes, Lane 0
    /// becomes 3.
    /// </summary>
    public int FilteredLane
    {
        get
        {
            if (SOType == SplineObjectType.Car)
            {
                return !Road.InvertLanes ? Lane : Road.nLanes - Lane - 1;
            }
            return Lane;
        }
    }

    public void RegisterInAIManager()
    {
        if (!mRegisteredInAIManager)
        {
            AIManager.Inst.RegisterSplineObject(this);
            mRegisteredInAIManager = true;
        }
    }

    public void UnRegisterInAIManager()
    {
        if (mRegisteredInAIManager)
        {
            AIManager.Inst.UnRegisterSplineObject(this);
            mRegisteredInAIManager = false;
        }
    }

    /// <summary>
    /// The flag is cleared before registering, so a reused object is always added to the registry
    /// again.
    /// </summary>
    public virtual void Initialize(SplineObjectType _type,NTRoadInfo _road, int _lane, float _initialTPos)
    {
        SOType = _type;
        Road = _road;
        TPosition = _initialTPos;
        Lane = _lane;

        mRegisteredInAIManager = false;
        RegisterInAIManager();
    }

    public virtual void UpdateTPosition(float _newT, int _newLane)
    {

        TPosition = _newT;
        Lane = _newLane;
    }

    public virtual void ChangeRoad(NTRoadInfo _newRoad, int _newLane, float _newT)
    {
        // The old index is captured before Road is overwritten, because the manager needs it to
        // remove the object from the previous road's list.
        int prevIndex = Road.Index;
        Road = _newRoad;
        TPosition = _newT;
		Lane = _newLane;

        AIManager.Inst.UpdateSplineObject(this, prevIndex);
    }

    public virtual void ChangeLane(int _newLane)
    {
        Lane = _newLane;
    }

    

    public virtual void OnDestroy()
    {
        // InstanceAlive is checked first because reading AIManager.Inst here would create a new
        // manager during teardown.
        if (Application.isPlaying && AIManager.InstanceAlive)
        {
            UnRegisterInAIManager();
        }
    }
}
