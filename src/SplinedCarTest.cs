/*
 * Editor test car that drives over the road network one spline at a time. Init puts it at the
 * start of road CurrentRoadIndex. Each Update while Run is set, or once per Step, MoveOnPath
 * advances the path parameter T by the frame's distance and the transform follows. When T reaches
 * the end in the travel direction, SelectNextSpline picks a random exit road and GenerateSpline
 * rebuilds CSpline as a lane-offset copy of it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

[ExecuteInEditMode]
public class SplinedCarTest : MonoBehaviour
{
    protected Transform mTrans;

    public int CurrentRoadIndex;
    public NTRoadInfo CurrentRoad;
    public int CurrentLane;
    public Spline CSpline;
    public float T;
    public float Speed = 1f;


    public bool Run;
    public bool Step;
    public bool Reset;
    public bool DrawSpline;
    public bool RegenSpline;
    public bool CurrentDirection = true;
    public float stepFactor = 1f;

    void Awake()
    {
        mTrans = transform;
    }

    void Start()
    {
        Reset = true;
    }

    void Update()
    {
        // Step turns Run off, so one tick of the flag advances exactly one frame.
        if (Step)
        {
            Run = false;
        }

        if (Reset)
        {
            Reset = false;
            // Reset runs before movement, so a reset and a step in the same frame move from the
            // fresh start.
            Init();
        }

        if (RegenSpline)
        {
            RegenSpline = false;
            GenerateSpline();
        }

        if (Run || Step)
        {
            // Apply the Step
            Step = false;

            float dt = Time.deltaTime;
            float dir = CurrentDirection ? 1 : -1;

            Vector3 prev = transform.position;
            float remainder = 0;
            // Distance budget is Speed·dt, signed by direction; e.g. Speed 1 at dt 0.02 asks for
            // 0.02 units, walked in parameter steps of 1/10000.
            Vector3 actual = MoveOnPath(ref T, out remainder, Speed * dir * dt, 10000f, EasingType.Linear, true, true);
            mTrans.Translate(actual - prev, Space.World);
            // Faces a point two units along the tangent from the old position, flipped when
            // driving backwards.
            mTrans.LookAt(prev + CSpline.Velocity(T, EasingType.Linear, true, true).normalized * 2 * dir);

            if ((T >= 1 && CurrentDirection) || (T <= 0 && !CurrentDirection))
            {
                SelectNextSpline();
            }
        }
    }

    /// <summary>
    /// Walks the parameter in fixed steps of direction/smoothnessFactor, subtracting each step's
    /// chord length from |maxDistance|. It stops when the next chord would exceed what remains or
    /// the parameter reaches the end in the travel direction, and returns the last point that
    /// fitted. pathPos is left at the parameter of the last computed point, and remainder holds the
    /// unspent distance.
    /// </summary>
    public Vector3 MoveOnPath(ref float pathPos, out float remainder, float maxDistance, float smoothnessFactor = 10000f, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        float startPathPos = Mathf.Clamp01(pathPos);
        Vector3 actual = CSpline.Interp(startPathPos, ease, easeIn, easeOut);
        Vector3 aPrev = actual;

        float direction = maxDistance < 0 ? -1f : 1f;
        float remaining = Mathf.Abs(maxDistance);
        float distTravelled = 0;

        int maxIter = 10000;
        int i = 0;
        while (i++ < maxIter)
        {
            // Zero on the first pass, because actual and aPrev start equal.
            distTravelled = (actual - aPrev).magnitude;

            if (distTravelled > remaining || (direction > 0 && startPathPos >= 1f) || (direction < 0 && startPathPos <= 0f))
            {
                break;
            }

            aPrev = actual;

            remaining -= distTravelled;
            startPathPos = Mathf.Clamp01(startPathPos + (direction / smoothnessFactor));
            actual = CSpline.Interp(startPathPos, ease, easeIn, easeOut);
        }

        // Reaching the cap is only logged; the point reached so far is still returned.
        if (i >= maxIter)
        {
            Debug.LogError("Max Iterations reached! " + maxDistance, gameObject);
        }

        remainder = remaining;
        pathPos = startPathPos;

        return aPrev;
    }

    public void SelectNextSpline()
    {
        Debug.Log("Asking for next direction!");

        // Forward travel leaves through the exits at the road's end, backward travel through those
        // at its start.
        NTRoadInfo.NTRoadExit[] roadExits = CurrentDirection ? CurrentRoad.EndRoadExits : CurrentRoad.StartRoadExits;


        if (roadExits == null || roadExits.Length == 0)
        {
            // With no exits the car keeps its road and T, so it stays at the end.
            Debug.LogWarning("End of line, remove car", gameObject);
        }
        else
        {
            NTRoadInfo.NTRoadExit e = roadExits[Random.Range(0, roadExits.Length)];
            CurrentRoad = e.Road;
            CurrentDirection = e.Direction;
            CurrentRoadIndex = CurrentRoad.Index;
            // Forward entry uses lane 0 and backward entry the last lane; T starts at the end the
            // car enters from.
            CurrentLane = !CurrentDirection ? CurrentRoad.nLanes - 1 : 0;
            T = CurrentDirection ? 0 : 1;
            GenerateSpline();
        }
    }

    /// <summary>
    /// Chooses by point count: none gives zero, one the point itself, two a straight lerp, three
    /// QuadBez.Interp with pts[1] passed last, four CubicBez.Interp with the end points first, more
    /// CRSpline.Interp.
    /// </summary>
    public Vector3 Interp(Vector3[] pts, float t, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        if (pts.Length == 0)
        {
            return Vector3.zero;
        }

        if (pts.Length == 1)
        {
            return pts[0];
        }

        if (pts.Length == 2)
        {
            return Vector3.Lerp(pts[0], pts[1], t);
        }

        if (pts.Length == 3)
        {
            return QuadBez.Interp(pts[0], pts[2], pts[1], t);
        }

        if (pts.Length == 4)
        {
            return CubicBez.Interp(pts[0], pts[3], pts[1], pts[2], t);
        }

        return CRSpline.Interp(pts, t);
    }

    public void GenerateSpline()
    {
        List<Vector3> newNodes = new List<Vector3>();

        Spline DS = CurrentRoad.spline;
        // Parameter spacing of waypoints, stepFactor / Size clamped to [0.0001, 1]; e.g. Size 50
        // and stepFactor 1 give 0.02, about 50 waypoints.
        float step = Mathf.Clamp(1f / DS.Size * stepFactor, 0.0001f, 1f);
        List<Vector3> ads = new List<Vector3>();
        for (int i = 0; i < DS.mNodes.Length; ++i)
        {
            ads.Add(DS.mNodes[i].position);
        }

        // Each waypoint is moved this far along the XZ perpendicular of the road's tangent at its
        // t.
        float laneOffset = CurrentRoad.GetLaneOffset(CurrentLane);
        float t = 0f;
        // t = 1 itself is never sampled, so the new spline ends up to one step short of the road's
        // end.
        while (t < 1)
        {
            //gen waypoint
            newNodes.Add(CRSpline.InterpConstantSpeed(ads.ToArray(), t) + Vector2Extension.ToVector3_XZ(Vector2Extension.Perpendicular(Vector3Extension.ToVector2_XZ(CRSpline.Velocity(ads.ToArray(), t))).normalized * laneOffset));

            t += step;
        }

        CSpline = new Spline(newNodes.ToArray(), false);

    }


    public void Init()
    {
        CurrentRoad = NTNodeDatabaseManager.Inst.RoadsFetched[CurrentRoadIndex];
        // Starts on the road's own centre spline; a lane-offset spline is only built by
        // RegenSpline or at the next road change.
        CSpline = CurrentRoad.spline;
        transform.position = CSpline.Interp(0, EasingType.Linear, true, true);
        CurrentDirection = true;
        T = 0;
    }

    public void OnDrawGizmos()
    {
        if (DrawSpline)
        {
            Gizmos.color = Color.yellow;
            if (CSpline != null)
            {
                CSpline.GizmoDrawCurve(100);
            }
        }
    }
}
