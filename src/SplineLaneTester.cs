/*
 * Editor tool that samples a stretch of one road's spline between StartPos and EndPos, together
 * with the matching points of one lane. Update keeps Road in step with RoadID, and ticking
 * UpdateCalculatedSpline runs MoveOnPath once, which fills MainPath and LanePath in parallel.
 * OnDrawGizmos draws the road curve, the sampled centre path, and rungs from each centre point to
 * its lane point.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class SplineLaneTester : MonoBehaviour 
{
    public int RoadID;

    public NTRoadInfo Road;

    public int Lane;

    public float StartPos;
    
    /// <summary>
    /// On the range [0,1].
    /// </summary>
    public float EndPos = 1f;

    public bool UpdateCalculatedSpline;

    public int GizmoSamples;
    
    public bool GizmoEnabled = true;
    
    public bool GizmoDrawMain = true;
    
    public bool GizmoDrawLane = true;
    
    public Color GizmoColorMainSpline = Color.magenta;
    
    public Color GizmoColorLine = Color.blue;
    
    public Color GizmoColorDots = Color.green;
    
    public Color GizmoColorLaneLine = Color.red;
    
    public Color GizmoColorLaneDots = Color.yellow;
    
    public Vector3 GizmoOffset = Vector3.up;
    
    public float GizmosRadiusSize = 0.5f;
    
    public float SMOOTHNESS_FACTOR = 1;
    
    public int MAX_ITERATIONS_MOVING_SPLINE = 10000;

    public List<Vector3> MainPath;
    public List<Vector3> LanePath;
    
    void Update()
    {
        // Refetches the road when none is set or RoadID was changed; RoadID is clamped to the road
        // list first.
        if (Road == null || Road.Index != RoadID)
        {
            RoadID = Mathf.Clamp(RoadID, 0, NTNodeDatabaseManager.Inst.RoadsFetched.Count - 1);
            Road = NTNodeDatabaseManager.Inst.RoadsFetched[RoadID];
        }

        if (UpdateCalculatedSpline)
        {
            UpdateCalculatedSpline = false;
            // Forward walk from StartPos to EndPos, both clamped to [0,1].
            MoveOnPath(Mathf.Clamp01(StartPos), Mathf.Clamp01(EndPos), true);
        }
    }

    protected void MoveOnPath(float _startPathPos, float _endPathPos, bool _direction)
    {
        MainPath = new List<Vector3>();
        LanePath = new List<Vector3>();

        float startPathPos = Mathf.Clamp01(_startPathPos);
        Spline path = Road.spline;
        Vector3 actual = path.Interp(startPathPos, EasingType.Linear, true, true);
        Vector3 aPrev = actual;

        float dir = _direction ? 1f : -1f;
        // Parameter step per iteration is SMOOTHNESS_FACTOR / path.Size; e.g. Size 20 and factor 1
        // give 0.05, so a full 0-to-1 walk takes about 20 samples.
        float moveamount = dir * SMOOTHNESS_FACTOR * (1f / path.Size);

        float totalDist = 0;
        float distTravelled = 0;
        // Sideways distance of the chosen lane from the centre line, applied to every sample.
        float laneOffset = Road.GetLaneOffset(Lane);
        for (int i = 0; i < MAX_ITERATIONS_MOVING_SPLINE; ++i)
        {
            distTravelled = (actual - aPrev).magnitude;
            totalDist += distTravelled;

            // The bound is checked before stepping, so the last stored sample is the first one
            // past EndPos, or exactly 1 when EndPos is 1 because the parameter is clamped;
            // StartPos itself is never stored.
            if (startPathPos > _endPathPos || (i > 0 && startPathPos >= 1f))
            {
                break;
            }

            aPrev = actual;

            startPathPos = Mathf.Clamp01(startPathPos + moveamount);
            int len = 0;
            int id = 0;
            float amountBetweenPts = 0;
            if (len > 1)
            {
                float t = Mathf.Clamp01(startPathPos);
                len = path.mNodes.Length - 3;
                id = Mathf.Min(Mathf.FloorToInt(t * len), len - 1);
                amountBetweenPts = t * len - id;

                var p0 = path.mNodes[id + 0].position;
                var p1 = path.mNodes[id + 1].position;
                var p2 = path.mNodes[id + 2].position;
                var p3 = path.mNodes[id + 3].position;

                actual = 0.5f * ((-p0 + 3 * p1 - 3 * p2 + p3) * (amountBetweenPts * amountBetweenPts * amountBetweenPts) + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (amountBetweenPts * amountBetweenPts) + (-p0 + p2) * amountBetweenPts + 2 * p1);
            }
            else
            {
                actual = path.Interp(startPathPos, EasingType.Linear, true, true);
            }
            
            MainPath.Add(actual);
            // Lane point: the centre point moved laneOffset along the XZ perpendicular of the
            // tangent at the same parameter, so MainPath[k] and LanePath[k] always belong
            // together.
            LanePath.Add(actual + Vector2Extension.ToVector3_XZ( Vector2Extension.Perpendicular( Vector3Extension.ToVector2_XZ(Road.spline.Velocity(startPathPos, EasingType.Linear, true, true)).normalized ).normalized * laneOffset));
            
            // Hitting the cap means the end bound was never passed; it is only logged, and the
            // samples so far are kept.
            if (i >= MAX_ITERATIONS_MOVING_SPLINE - 1)
            {
                Debug.LogError("Max Iterations reached! " + startPathPos, gameObject);
            }
        }
    }

    private void OnDrawGizmos()
    {
        if (GizmoEnabled && Road != null)
        {
            Gizmos.color = GizmoColorMainSpline;
            Road.spline.GizmoDrawCurve(GizmoSamples, GizmoOffset, false);
        }

        if (MainPath != null)
        {
            for (int i = 1; i < MainPath.Count; ++i)
            {
                Vector3 a = MainPath[i - 1];
                Vector3 b = MainPath[i];
                // Lane point of the same sample as a, so the lane gizmo is a rung from a centre
                // point to its lane point.
                Vector3 l = LanePath[i - 1];
                
                if (GizmoDrawMain)
                {
                    Gizmos.color = GizmoColorLine;
                    Gizmos.DrawLine(a + GizmoOffset, b + GizmoOffset);
                    Gizmos.color = GizmoColorDots;
                    // Spheres are placed without GizmoOffset, while lines are lifted by it.
                    Gizmos.DrawSphere(a, GizmosRadiusSize);
                }

                if (GizmoDrawLane)
                {
                    Gizmos.color = GizmoColorLaneLine;
                    Gizmos.DrawLine(a + GizmoOffset, l + GizmoOffset);
                    Gizmos.color = GizmoColorLaneDots;
                    Gizmos.DrawSphere(l, GizmosRadiusSize);
                }
            }
        }
    }
}
