/*
 * Projects a main transform and a set of extra transforms onto the road network every frame. Start
 * creates one MainPointData and one ExtraPointData per extra transform, each given the main data.
 * Update then hands each point's world position to its data's UpdateProjection. Only the main
 * point receives the road subset, which subclasses set beforehand.
 */
using UnityEngine;

public class SplineProjector : MonoBehaviour
{
    protected Transform mTrans = null;

    public bool updateTransformPoints;
    public bool updateRoads;

    // Main transform and point
    public Transform mMainPointTransform = null;
    public MainPointData mMainPointData = null;

    // Extra points around the object
    public Transform[] mExtraTransforms = null;
    public ExtraPointData[] mExtraPoints = null;
    /// <summary>
    /// Optional list of roads given to the main point's projection; subclasses set it before
    /// calling UpdateRoadProjection.
    /// </summary>
    protected NTRoadInfo.NTRoadExit[] mSubsetRoads = null;

    public bool showNodes = true;
    public bool showProjection = true;
    public bool showRoad = true;
    
    protected virtual void Awake()
    {
        mTrans = transform;
        mSubsetRoads = null;
    }

    protected virtual void Start()
    {
        SyncTransformPoints();
    }

    protected virtual void Update()
    {
        UpdateRoadProjection();
    }

    /// <summary>
    /// Recreates all point data, so earlier references to it become stale; mExtraTransforms must be
    /// set, since its length sizes the array.
    /// </summary>
    protected virtual void SyncTransformPoints()
    {
        mMainPointData = new MainPointData();
        mExtraPoints = new ExtraPointData[mExtraTransforms.Length];
        for (int i = 0; i < mExtraTransforms.Length; i++)
        {
            mExtraPoints[i] = new ExtraPointData(mMainPointData);
        }
    }

    protected virtual void UpdateRoadProjection()
    {
        mMainPointData.UpdateProjection(mMainPointTransform.position, mSubsetRoads);
        for (int i = 0; i < mExtraTransforms.Length; i++)
        {
            // Extra points always pass null instead of the subset.
            mExtraPoints[i].UpdateProjection(mExtraTransforms[i].position, null);
        }
    }

    protected virtual void OnDrawGizmos()
    {
        Vector3 offset = Vector3.up * 2f;

        if (mMainPointData.IsValid)
        { 
            if (showProjection && mMainPointTransform != null && mExtraTransforms != null)
            { 
                Gizmos.color = Color.blue;
                Gizmos.DrawSphere(mMainPointTransform.position, 0.25f);
                Gizmos.color = mMainPointData.IsInsideOfRoad ? Color.magenta : Color.blue;
                Gizmos.DrawLine(mMainPointTransform.position + offset, mMainPointData.ProjectedPosition + offset);

                for (int i = 0; i < mExtraTransforms.Length; ++i)
                {
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawSphere(mExtraTransforms[i].position + offset, 0.25f);
                    if(mExtraPoints[i].IsInsideOfRoad)
                    { 
                        Gizmos.color = mExtraPoints[i].IsInsideOfRoad ? Color.magenta : Color.blue;
                        Gizmos.DrawLine(mExtraPoints[i].ProjectedPosition + offset, mExtraTransforms[i].position + offset);
                    }
                }
            }

            if (showNodes && mMainPointData.mTileInfo != null)
            {
                Gizmos.color = Color.magenta;
                foreach (var c in mMainPointData.mTileInfo.Nodes)
                {
                    Gizmos.DrawLine(transform.position + offset, c.position + offset);
                }
            }

            // Draws the current road's curve; this assumes mCurrentRoad is set whenever the main
            // point is valid.
            if (showNodes)
            {
                Gizmos.color = Color.yellow;
                // Show the road, so we can see what it actually moves on
                mMainPointData.mCurrentRoad.spline.GizmoDrawCurve(-1, Vector3.up, false, EasingType.Linear, true, true);
            }
        }
    }
}
