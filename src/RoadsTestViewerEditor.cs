/*
 * Debug viewer that draws the road network in NTNodeDatabaseManager.Inst.RoadsFetched as gizmos.
 * GenSplines builds one sideways-offset spline per lane of each road and caches them with their
 * road. The splinesGenerated property builds this cache on first read, and ticking updateRoads
 * rebuilds it on the next Update. OnDrawGizmos draws whichever layers are switched on: the cached
 * lane splines, the raw road splines, their nodes, or one chosen lane of one road sampled point by
 * point.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class RoadsTestViewer : MonoBehaviour
{
    /// <summary>
    /// Inspector trigger: Update clears it and rebuilds the lane splines, so setting it true once
    /// forces one rebuild.
    /// </summary>
    public bool updateRoads = false;
    public bool drawRoads = false;
    public bool drawBasicRoads = false;
    public bool drawPoints = false;
    public bool drawRoute = false;

    public bool drawRoadDirections = false;

    public int routeSelected = 0;
    public int routeLane = 0;
    public bool routeInverse = false;

    public int samples = 100;
    public Vector3 offset = Vector3.up;

    /// <summary>
    /// One entry per lane, not per road, paired with the road it came from; null until the first
    /// build.
    /// </summary>
    List<Pair<NTRoadInfo,Spline>> mSplineGen;
    public List<Pair<NTRoadInfo, Spline>> splinesGenerated
    {
        get
        {
            if (mSplineGen == null)
            {
                GenSplines();
            }

            return mSplineGen;
        }
    }

    private void Start()
    {
        updateRoads = true;
    }

    private void Update()
    {
        if (updateRoads)
        {
            updateRoads = false;
            GenSplines();   
        }
    }

    private void GenSplines()
    {
        mSplineGen = new List<Pair<NTRoadInfo, Spline>>();
        foreach (NTRoadInfo road in NTNodeDatabaseManager.Inst.RoadsFetched)
        {
            for (int currentLane = 0; currentLane < road.nLanes; ++currentLane)
            {
                // Signed sideways distance from the centre line to this lane's centre. With lane
                // width W and border B on a two-lane road, lane 0 gets -(2W+B)/2 + W/2 = -(W+B)/2
                // and lane 1 gets (W-B)/2, so lanes step by W.
                float mLaneWidthHalf = -(road.nLanes * Props.LANE_WIDTH +   // Road's width
                                            Props.HALF_STREET_BORDER_WIDTH) / 2f +              // Margin size
                                            (currentLane * Props.LANE_WIDTH) + (Props.LANE_WIDTH / 2);             // Lane position

                Spline.Node[] nodeList = road.spline.GetCleanList();
                // A road whose clean node list is null gets no lane splines.
                if (nodeList != null)
                {
                    Vector3[] nodes = new Vector3[nodeList.Length];
                    for (int n = 0; n < nodeList.Length; ++n)
                    {
                        Spline.Node node = nodeList[n];
                        Vector3 pos = road.spline.Interp(node.t, EasingType.Linear, true, true);
                        Vector3 dir = road.spline.Velocity(node.t, EasingType.Linear, true, true);
                        // Sideways direction is the XZ perpendicular of the tangent, with the
                        // tangent's vertical part kept so the lane follows slopes.
                        Vector3 perp = (Vector2Extension.Perpendicular(Vector3Extension.ToVector2_XZ(dir)).ToVector3_XZ() + Vector3.up * dir.y);
                        nodes[n] = pos + perp.normalized * mLaneWidthHalf;
                    }

                    Spline spline = new Spline(nodes, false);

                    mSplineGen.Add(new Pair<NTRoadInfo, Spline>(road, spline));
                }
                
            }
        }

    }

    private void OnDrawGizmos()
    {
        if (drawRoads)
        {
            int i = 0;
            foreach (Pair<NTRoadInfo, Spline> rInf in splinesGenerated)
            {
                // Colours cycle through the gradient, so road k gets entry k modulo the gradient
                // length.
                Gizmos.color = Props.COLOR_GRADIENT[ i++ % Props.COLOR_GRADIENT.Length];
                rInf.Second.GizmoDrawCurve(samples, offset, drawRoadDirections);
            }
        }

        if (drawBasicRoads)
        {
            int i = 0;
            foreach (NTRoadInfo rInfo in NTNodeDatabaseManager.Inst.RoadsFetched)
            {
                Gizmos.color = Props.COLOR_GRADIENT[ i++ % Props.COLOR_GRADIENT.Length];
                // With samples at 0 the curve is not sampled; straight segments join consecutive
                // nodes instead.
                if (samples != 0)
                {
                    rInfo.spline.GizmoDrawCurve(samples, offset, drawRoadDirections);
                }
                else
                {
                    for (int n = 0; n < rInfo.spline.mNodes.Length - 1; ++n)
                    {                        
                        Gizmos.DrawLine(rInfo.spline.mNodes[n].position, rInfo.spline.mNodes[n + 1].position);
                    }
                }
            }
        }

        if (drawPoints)
        {
            int i = 0;
            foreach (NTRoadInfo rInfo in NTNodeDatabaseManager.Inst.RoadsFetched)
            {
                Gizmos.color = Props.COLOR_GRADIENT[i++ % Props.COLOR_GRADIENT.Length];
                foreach (Spline.Node node in rInfo.spline.mNodes)
                {
                    Gizmos.DrawSphere(node.position + offset, 0.25f);
                }
            }
        }

        if (drawRoute)
        {
            // Keeps the inspector indices inside the current road list and lane count, and writes
            // the clamped values back.
            routeSelected = Mathf.Clamp(routeSelected, 0, NTNodeDatabaseManager.Inst.RoadsFetched.Count - 1);
            routeLane = Mathf.Clamp(routeLane, 0, NTNodeDatabaseManager.Inst.RoadsFetched[routeSelected].nLanes - 1);

            NTRoadInfo rtInfo = NTNodeDatabaseManager.Inst.RoadsFetched[routeSelected];
            Spline rtSpline = rtInfo.spline;

            Vector3 oldPos = rtSpline.Interp(0, EasingType.Linear, true, true) + offset;

            // Draws segments from t = 1/samples to t = 1; e.g. samples 4 gives t = 0.25, 0.5,
            // 0.75, 1. With samples 0 nothing is drawn.
            for (int s = 1; s < samples + 1; ++s)
            {
                float t = (float)s / samples;
                if (drawRoadDirections)
                {
                    // Colour shows progress: t is bucketed into gradient entries, clamped so t = 1
                    // uses the last one.
                    Gizmos.color = Props.COLOR_GRADIENT[Mathf.Clamp(Mathf.FloorToInt(t * Props.COLOR_GRADIENT.Length), 0, Props.COLOR_GRADIENT.Length - 1)];
                }

                Vector3 dir = rtSpline.Velocity(t, EasingType.Linear, true, true).normalized;
                float mLaneWidthHalf = ((Props.LANE_WIDTH * rtInfo.nLanes / 2) * -1 - Props.HALF_STREET_BORDER_WIDTH) + (routeLane * Props.LANE_WIDTH) + (Props.LANE_WIDTH / 2);
                // routeInverse mirrors the offset to the other side of the centre line.
                Vector3 perp = (Vector2Extension.Perpendicular(Vector3Extension.ToVector2_XZ(dir)) * (routeInverse ? -1 : 1) * mLaneWidthHalf).ToVector3_XZ();
                Vector3 pos = rtSpline.Interp(t, EasingType.Linear, true, true) + offset + perp;
                Gizmos.DrawLine(pos, oldPos);
                oldPos = pos;
            }

            for (int n = 0; n < rtSpline.mNodes.Length; ++n)
            {
                Gizmos.DrawSphere(rtSpline.mNodes[n].position + offset, 0.25f);
            }
        }
    }

}

/// <summary>
/// Mutable two-value holder; the viewer uses it to keep each lane spline with its road.
/// </summary>
public class Pair<T,U> {
    public Pair() {
    }
    
    public Pair(T first, U second) 
    {
        this.First = first;
        this.Second = second;
    }
    
    public T First { get; set; }
    public U Second { get; set; }
};
