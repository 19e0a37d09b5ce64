/*
 * Holds a point's projection onto a road spline: parameter T, projected position, lane and
 * inside-road flag. Subclasses choose the road and call the protected UpdateProjection, which
 * refines T near its previous value and then asks the road for lane and distance, so T must
 * already lie close on that road.
 */
using UnityEngine;


[System.Serializable]
public abstract class PointData
{
    public bool IsValid;
    public int Lane;

    public float T;
    public Vector3 ProjectedPosition;
    public float SqrDistance2D;

    public bool IsInsideOfRoad;
    public NTNodeInfo LastNodePassed;

    public abstract NTRoadInfo Road { get; }
    public float ExtraDistanceToRoad { get; private set; }

    public PointData()
    {
        IsValid = false;
        Lane = 0;
        T = 0;
        ProjectedPosition = Vector3.zero;
        SqrDistance2D = 0;

        IsInsideOfRoad = false;
    }

    public abstract void UpdateProjection(Vector3 _position, NTRoadInfo.NTRoadExit[] _subSetRoads = null);

    protected virtual void UpdateProjection(Vector3 _position, NTRoadInfo _road)
    {
        CalculateProjection(_position, _road);
        CheckLanePosition(_position, _road);
    }

    /// <summary>
    /// Searches only from two nodes before to two after the node preceding T: on a 10-node spline,
    /// node 1 gives nodes 0 to 3 and node 9 gives 7 to 9 after clamping.
    /// </summary>
    protected void CalculateProjection(Vector3 _position, NTRoadInfo _road)
    {
        int mNode = _road.spline.GetPreviousNodeIndex(T);
        var _minT = _road.spline.mNodes[Mathf.Clamp(mNode - 2, 0, _road.spline.mNodes.Length - 1)].t;
        var _maxT = _road.spline.mNodes[Mathf.Clamp(mNode + 2, 0, _road.spline.mNodes.Length - 1)].t;
        var _projT = _road.spline.ProjectWorldPositionLoop(_position, _minT, _maxT);

        T = _projT;
        ProjectedPosition = _road.spline.Interp(T);
        IsValid = true;
    }

    protected void CheckLanePosition(Vector3 _position, NTRoadInfo _road)
    {
        float _distance;
        IsInsideOfRoad = _road.CheckLanePosition(_position, T, ProjectedPosition, out Lane, out _distance);
        ExtraDistanceToRoad = _distance;
    }
}

[System.Serializable]
public class ExtraPointData : PointData
{
    public MainPointData mParent;

    public int mLastRoadID;

    public ExtraPointData(MainPointData _parentMainPoint)
    {
        mParent = _parentMainPoint;

        mLastRoadID = -1;
    }

    public override NTRoadInfo Road
    {
        get
        {
            return mParent.Road;
        }
    }

    public override void UpdateProjection(Vector3 _position, NTRoadInfo.NTRoadExit[] _roads = null)
    {
        if (mParent != null && mParent.mCurrentRoad != null)
        {
            // A new road makes T, taken on another spline, meaningless, so a full projection
            // resets it before the windowed one; the initial -1 forces this on the first update
            // unless a road's Index is -1.
            if (mLastRoadID != mParent.mCurrentRoad.Index)
            {
                mLastRoadID = mParent.mCurrentRoad.Index;
                T = mParent.mCurrentRoad.spline.BruteForceProjection(_position);
            }

            base.UpdateProjection(_position, mParent.mCurrentRoad);
        }
    }


}
