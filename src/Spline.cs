/*
 * Builds a curve from a list of world points and answers queries about it: node lookup by
 * parameter, the nearest node, and several ways of projecting a world position onto the curve's
 * 0..1 parameter. The constructor turns the points into Node entries. When there are more than
 * four points, or the force flag is set, it also repeats the first and last points. It gives each
 * node a uniform t and then sets mSize by sampling Interp, so every query below depends on Interp
 * and on the node t values set there. The projection methods trade cost for reach: plain sampling,
 * bisection, a parabola-plus-Newton search, and a coarse fallback for curves that come back near
 * themselves.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public partial class Spline
{
    /// <summary>
    /// Nodes in curve order. When the end points were repeated, index 0 and the last index copy the
    /// first and last input points, so every Catmull-Rom segment has a neighbour on each side.
    /// </summary>
    public Node[] mNodes;
    /// <summary>
    /// Holds the summed straight-line distance between input points while the constructor runs,
    /// then the sampled curve length from CalculateSize. Several methods derive sample counts from
    /// it, at about one per world unit.
    /// </summary>
    protected float mSize = 0;

    public Spline(Vector3[] _pts, bool _forceCR = false)
    {
        List<Node> _nodes = new List<Node>();
        var pts = new List<Vector3>(_pts);

        // Repeating the ends gives the first and last real points a neighbour. With four or fewer
        // points and no force flag the nodes stay as given, and Interp uses a line or a Bezier
        // instead. The Count > 1 test keeps a single point from being repeated.
        if ((pts.Count > 4 || _forceCR) && pts.Count > 1)
        {
            pts.Insert(0, pts[0]);
            pts.Add(pts.Last());
        }

        mSize = 0f;
        Vector3 prev = Vector3.zero;

        for (int i = 0; i < pts.Count; i++)
        {
            Node n = new Node();
            n.position = pts[i];

            // An interior point equal to the last kept one is dropped. The first two and last two
            // entries are never tested, so the repeated ends always survive.
            if (i >= 2 && i <= pts.Count - 3 && n.position == prev)
            {
                continue;
            }

            // Measures to the next input point, not the next kept node. A dropped duplicate sits
            // where the previous kept node is, so that node's delta is already zero.
            n.deltaDistance = i < pts.Count - 1 ? (pts[i + 1] - pts[i]).magnitude : 0;
            mSize += n.deltaDistance;
            _nodes.Add(n);

            prev = n.position;
        }

        //Assign up normalized distances and up normalized t
        float normRoadDist = 0f;
        // normalizedT is the share of straight-line length before a node, and normalizedTDistance
        // is the node's own share. With _forceCR and input points 0, 3 and 10 units along a line,
        // the real nodes get normalizedT 0, 0.3 and 1.
        for (int i = 0; i < _nodes.Count; i++)
        {
            Node n = _nodes[i];
            n.normalizedTDistance = n.deltaDistance / mSize;
            n.normalizedT = normRoadDist;
            normRoadDist += n.normalizedTDistance;
        }

        mNodes = _nodes.ToArray();

        //Asign up uniform t
        for (int i = 1; i < _nodes.Count; i++)
        {
            // Spaces real nodes evenly by index, whatever their spacing in the world. With 7
            // nodes, t is 0, 0, 0.25, 0.5, 0.75, 1, 1, so node 1 sits at 0 and the last real node
            // at 1. This matches how NodedCRSpline.Interp maps t onto Length - 3 segments.
            mNodes[i].t = Mathf.Clamp01((i - 1) / (float)(_nodes.Count - 3));
        }

        //Recalculate size
        mSize = CalculateSize();
    }

    public float Size
	{ get
	  { return mSize; }
    }

    //Horrible aproximation
    public float CalculateSize()
    {
        // Walks t from 0 in steps of 0.01 and sums the chord lengths between consecutive samples.
        // A sum of chords is never longer than the curve, and it falls further short on tight
        // bends.
        float t = 0f;

        Vector3 prevpos = Interp(t, EasingType.Linear);
        Vector3 currPos = prevpos;
        float distance = 0f;

        while (t < 1f)
        {
            // On the first pass prevpos equals currPos, so nothing is added until the second
            // sample.
            distance += (prevpos - currPos).magnitude;
            prevpos = currPos;
            t = Mathf.Clamp01(t + 0.01f);
            currPos = Interp(t, EasingType.Linear);
        }
        distance += (prevpos - currPos).magnitude;

        return distance;
    }

    public float ProjectWorldPosition(Vector3 _position, float _minT, float _maxT)
    {
        if (_minT > _maxT)
        {
            var tmp = _maxT;
            _maxT = _minT;
            _minT = tmp;
        }
        // The sample count is the curve length truncated to an int, roughly one sample per world
        // unit. A 250-unit curve gives 250 samples, 0.004 apart in t.
        float ret = ParametrizationApproximation(_position, _minT, _maxT, (int)mSize);
        return ret;
    }

    public float ProjectWorldPositionLoop(Vector3 _position, float _minT, float _maxT)
    {
        if (_minT > _maxT)
        {
            var tmp = _maxT;
            _maxT = _minT;
            _minT = tmp;
        }

        float param = BinarySearchGetSplineClosestPosition(_position, _minT + (_maxT - _minT) / 2f, _minT, _maxT);
        Vector3 projection = Interp(param, EasingType.Linear);
        float sqrDist = (_position - projection).sqrMagnitude;

        const float SPLINE_PROJECTION_LOOP_THRESHOLD = 5;

        // A bisection result still 5 or more units away may sit on the wrong branch of a curve
        // that comes back near itself. A whole-curve scan is then run, and its answer is kept only
        // if it lands closer.
        if (sqrDist >= SPLINE_PROJECTION_LOOP_THRESHOLD * SPLINE_PROJECTION_LOOP_THRESHOLD && mNodes.Length > 4)
        {
            // There is quite a big change the solution is not the correct one (curve has a loop) -> search iteratively.
            int samples = (int)(mSize / 50f);
            // Uses one scan sample per 50 units of length, with a floor of two. A 420-unit curve
            // gives 8 samples; a 60-unit curve gives 1, which is raised to 2.
            if (samples < 2f)
            {
                samples = Mathf.Max(samples * 2, 2);
            }
            float approximation = ParametrizationApproximationLoop(_position, _minT, _maxT, samples);
            Vector3 approximationProjection = Interp(approximation, EasingType.Linear);
            float approximationSqrDist = (_position - approximationProjection).sqrMagnitude;
            if (approximationSqrDist < sqrDist)
            {
                param = approximation;
            }
        }

        return param;
    }


    public float BruteForceProjection(Vector3 _position)
    {
        float solution = 0;
        float distance = float.MaxValue;

        int last = mNodes.Length - 1;

        // Splits the nodes into windows of SAMPLES nodes and projects within each window's t
        // range, keeping the closest result. With 30001 nodes or fewer there is a single window,
        // running from node 0's t to the last node's t.
        const int SAMPLES = 30000;

        for (int i = 0; i < mNodes.Length - 1; i += SAMPLES)
        {
            float param = ProjectWorldPositionLoop(_position, mNodes[i].t, mNodes[Mathf.Clamp(i + 30000, 0, last)].t);
            Vector3 projection = Interp(param, EasingType.Linear);
            float sqrDist = (projection - _position).sqrMagnitude;
            if (sqrDist < distance)
            {
                solution = param;
                distance = sqrDist;
            }
        }
        return solution;
    }


    /** Get the last node passed by in the curve at the given time */
    public int GetPassedByNodeIndex(float _t, float _dir)
    {
        // _dir only picks the lookup; zero counts as backward.
        return _dir > 0 ? GetNextNodeIndex(_t) : GetPreviousNodeIndex(_t);

    }

    public int GetPreviousNodeIndex(float _t)
    {
        int size = mNodes.Length - 1;
        // Scans nodes 1 to Length - 2 and returns the first whose t is at or above _t. With node t
        // values 0, 0, 0.25, 0.5, 0.75, 1, 1 and _t = 0.3, this returns 3. If no node qualifies,
        // it returns Length - 2.
        for (int i = 1; i < size; i++)
        {
            if (_t <= mNodes[i].t)
            {
                return i;
            }
        }
        return size - 1;
    }

    public int GetNextNodeIndex(float _t)
    {
        // Scans down from the last node and returns the first whose t is at or below _t, so _t =
        // 0.3 on the same nodes gives 2. _t = 1 matches the final repeated node, and a _t below
        // every node falls back to 1.
        for (int i = mNodes.Length - 1; i > 0; i--)
        {
            if (_t >= mNodes[i].t)
            {
                return i;
            }
        }
        return 1;
    }

    /** Gets the index previous to the interval at which the projected point is contained*/
    public int GetPreviousPointIndex(Vector3 _position)
    {
        int idxCurrentRule;
        int idxNextRule;
        GetInterval(_position, out idxCurrentRule, out idxNextRule);
        return idxCurrentRule;
    }

    /** Gets the indexes previous and next to the interval at which the projected point is contained*/
    public void GetInterval(Vector3 _position, out int _indexA, out int _indexB)
    {
        // Probes the curve a tiny step before the nearest node. If that point is closer than the
        // node, the position lies on the segment ending at the node; otherwise it lies on the
        // segment starting there.
        int ruleIdx = GetNearestPoint(_position);
        float tmin = mNodes[ruleIdx].t - 0.0001f;
        float sqrDistA = (_position - mNodes[ruleIdx].position).sqrMagnitude;
        float sqrDistB = (_position - Interp(tmin, EasingType.Linear)).sqrMagnitude;

        int ruleA = ruleIdx;
        int ruleB = sqrDistA > sqrDistB ? ruleIdx - 1 : ruleIdx + 1;
        // Ordering the pair keeps _indexA below _indexB.
        if (ruleB < ruleA)
        {
            ruleA = ruleB;
            ruleB = ruleIdx;
        }

        _indexA = ruleA;
        _indexB = ruleB;
    }

    /** Gets the closest node on the path to a queried point*/
    public int GetNearestPoint(Vector3 _position)
    {
        int bestRule = 1;
        // Node 1's distance is the starting bound, and bestRule starts at 1. The result is
        // therefore 1 when no node from index 2 to Length - 2 is strictly closer than node 1. The
        // outermost nodes are never tested.
        float bestRuleSqrDist = (_position - mNodes[1].position).sqrMagnitude;

        for (int i = 2; i < mNodes.Length - 1; i++)
        {
            float sqrDist = (_position - mNodes[i].position).sqrMagnitude;
            if (sqrDist < bestRuleSqrDist)
            {
                bestRuleSqrDist = sqrDist;
                bestRule = i;
            }
        }

        return bestRule;
    }


    /// <summary>
    /// Makes a binary search to obtain the parameter 't' of the closest position on the Bezier to a given position
    /// </summary>
    public float BinarySearchGetSplineClosestPosition(Vector3 _position, float t, float normPosMin, float normPosMax)
    {
        //variables initialization
        if (normPosMin > normPosMax)
        {
            var aux = normPosMax;
            normPosMax = normPosMin;
            normPosMin = aux;
        }
        Vector3 result = new Vector3();
        float prevDistance = 0f;
        float distanceA = 0f;

        int maxIterations = 30;
        //procedure
        for (int i = 0; i < maxIterations; i++)
        {
            // A collapsed range returns the caller's t unchanged; this is the only path that uses
            // that argument.
            if (normPosMax <= normPosMin)
            {
                return t;
            }
            t = (normPosMax - normPosMin) * .5f + normPosMin;
            result = Interp(t, EasingType.Linear);

            float distanceB = (_position - result).sqrMagnitude;


            // Stops once the squared distance changes by less than 1 between passes. Since
            // prevDistance starts at 0, a first midpoint within one unit of the position is
            // returned at once.
            if (Mathf.Abs(prevDistance - distanceB) < 1f)
            {
                return t;
            }

            prevDistance = distanceB;
            Vector3 resultA = Interp(t - 0.0001f, EasingType.Linear);
            distanceA = (_position - resultA).sqrMagnitude;

            // If the curve a tiny step before t is closer, the minimum lies below t, so the upper
            // bound moves down; otherwise the lower bound moves up. This finds the nearest point
            // only when the squared distance has a single minimum inside the range.
            if (prevDistance > distanceA)
            {
                normPosMax = t;
            }
            else
            {
                normPosMin = t;
            }
        }

        Debug.LogWarning("Curves: Max Iterations of " + maxIterations + " reached! Possible precision problem, pro!");

        return t;
    }



    /** Gets the parameter t that produces the closest projection of a point to this spline using parametrization approximation and the iterative method */
    public float ParametrizationApproximationLoop(Vector3 testPoint, float minT = 0, float maxT = 1, int samples = 100)
    {
        // Samples the whole curve in steps of 1/samples and evaluates the Catmull-Rom segment
        // inline, so it needs at least four nodes. The first sample within one unit (squared
        // distance below 1) ends the scan early.
        float increment = 1f / samples;
        float t = 0f;
        float bestT = 0f;
        float bestTSqrDist = float.MaxValue;

        while (t <= 1f)
        {
            //Get spline coordinates
            float globalIndex = mNodes.Length - 3;
            // Uses the same mapping as NodedCRSpline.Interp. With 7 nodes there are 4 segments,
            // and t = 0.6 falls in segment 2 at local 0.4. t = 1 is held in segment 3 at local 1,
            // which keeps P3 in range.
            int idxNode = Mathf.Min(Mathf.FloorToInt(t * globalIndex), (int)globalIndex - 1);
            float _t = t * globalIndex - idxNode;

            Vector3 P0 = mNodes[idxNode].position;
            Vector3 P1 = mNodes[idxNode + 1].position;
            Vector3 P2 = mNodes[idxNode + 2].position;
            Vector3 P3 = mNodes[idxNode + 3].position;

            //Polynomial representatoin of spline | Eq. 2
            Vector3 result = .5f * ((-P0 + 3 * P1 - 3 * P2 + P3) * (_t * _t * _t) + (2 * P0 - 5 * P1 + 4 * P2 - P3) * (_t * _t) + (-P0 + P2) * _t + 2 * P1);

            float sqrDist = (result - testPoint).sqrMagnitude;
            if (sqrDist < bestTSqrDist)
            {
                bestTSqrDist = sqrDist;
                bestT = t;
                if (bestTSqrDist < 1f)
                {
                    return bestT;
                }
            }

            t += increment;
        }

        //Return the t with minimum squared distance
        return bestT;
    }
    public float ParametrizationApproximation(Vector3 testPoint, float minT = 0, float maxT = 1, int samples = 100)
    {
        // Scans exhaustively through Interp with no early exit, so it works for every node count
        // and costs at most samples + 1 evaluations.
        float increment = 1f / samples;
        float t = minT;
        float bestT = minT;
        float bestTSqrDist = float.MaxValue;

        while (t <= maxT)
        {
            Vector3 result = Interp(t, EasingType.Linear);
            float sqrDist = (result - testPoint).sqrMagnitude;
            if (sqrDist < bestTSqrDist)
            {
                bestTSqrDist = sqrDist;
                bestT = t;
            }

            t += increment;
        }

        //Return the t with minimum squared distance
        return bestT;
    }


    /** Gets the parameter 't' of the closest position on the Spline to a given point using Newton Raphson */
    public float ProjectWorldPosition_NR(Vector3 testPoint, int maxIterations = 20)
    {
        //Setup at0 as the node with minimum distance to the test point
        int idxClosestRule = mNodes.Length - 1;
        float sqrDist = float.MaxValue;
        // Picks the node pair whose result from Mathfx.NearestPointStrict lies closest to the test
        // point, then passes three parameter values to the overload below.
        for (int i = 0; i < mNodes.Length - 1; i++)
        {
            Vector3 res = Mathfx.NearestPointStrict(mNodes[i].position, mNodes[i + 1].position, testPoint);
            var s = (res - testPoint).sqrMagnitude;
            if (s < sqrDist)
            {
                sqrDist = s;
                idxClosestRule = i;
            }
        }

        float closestRuleT = mNodes[idxClosestRule].t;
        float nextRuleT = mNodes[idxClosestRule + 1].t;


        float a = closestRuleT;
        // c sits half a node step before a, not between a and b. For node t values 0.25 and 0.5,
        // the seeds are 0.25, 0.125 and 0.5.
        float c = closestRuleT + (closestRuleT - nextRuleT) / 2f;
        float b = nextRuleT;

        return ProjectWorldPosition_NR(testPoint, a, c, b, maxIterations);
    }
    /// <summary>
    /// Fits a parabola through the squared distances at three parameter values and takes its
    /// vertex. It refines the vertex with one Newton step on finite differences, then swaps it in
    /// for the worst of the three. It returns when successive estimates differ by at most
    /// stopError, or after maxIterations passes.
    /// </summary>
    public float ProjectWorldPosition_NR(Vector3 testPoint, float s1, float s2, float s3, int maxIterations = 20)
    {
        float[] at = new float[3];

        at[0] = s1;
        at[1] = s2;
        at[2] = s3;

        float[] atp = new float[3];

        //solution pt
        float at0 = 0f;
        float prev_at0 = 0f;

        //Error
        float[] error = new float[4];
        // Both tolerances shrink as nodes are added: 7 nodes give 1/7000, about 0.00014.
        float stopError = 1 / (mNodes.Length * 1000f);
        float errEpsilon = 1 / (mNodes.Length * 1000f);

        // Find the spline 't' that achieves the closest spline position to the point 'p'

        //The spline function is very flat in the projection so use NR
        //http://en.wikipedia.org/wiki/Newton%27s_method
        //http://www.intmath.com/iterative_methods/8_Iterative_methods.php
        for (int i = 0; i < maxIterations; i++)
        {
            atp[0] = (Interp(at[0], EasingType.Linear) - testPoint).sqrMagnitude;
            atp[1] = (Interp(at[1], EasingType.Linear) - testPoint).sqrMagnitude;
            atp[2] = (Interp(at[2], EasingType.Linear) - testPoint).sqrMagnitude;

            // This is the vertex of the parabola through the three (at, atp) pairs. Its
            // denominator is zero when two seeds coincide or the three samples lie on a line.
            at0 = (0.5f * ((at[1] * at[1] - at[2] * at[2]) * atp[0] + (at[2] * at[2] - at[0] * at[0]) * atp[1] + (at[0] * at[0] - at[1] * at[1]) * atp[2])) /
                  ((at[1] - at[2]) * atp[0] + (at[2] - at[0]) * atp[1] + (at[0] - at[1]) * atp[2]);

            //Contingency in case of parabola degeneration - start again from the previous solution
            if (float.IsNaN(at0))
            {
                at0 = prev_at0;
            }

            //Clamp for limitating the outputs
            at0 = Mathf.Clamp(at0, errEpsilon, 1f - errEpsilon);

            //Second order root finding (Newton's Method)
            float pAh = (Interp(at0 - errEpsilon, EasingType.Linear) - testPoint).sqrMagnitude;
            // at0 is kept at least errEpsilon from each end so that the samples at at0 ±
            // errEpsilon stay inside 0..1. Otherwise Interp would clamp them and flatten the
            // differences.
            float pA = (Interp(at0, EasingType.Linear) - testPoint).sqrMagnitude;
            float pAH = (Interp(at0 + errEpsilon, EasingType.Linear) - testPoint).sqrMagnitude;


            //These dx could be clamped using trigonometric definition of derivative but this is a fair approximation
            float dx = (pA - pAh) / errEpsilon;
            // dx and dxx are the slopes just left and right of at0. dddx is the central first
            // derivative and dxddx the second, so the update below is a Newton step toward zero
            // slope.
            float dxx = (pAH - pA) / errEpsilon;

            //Incremental approximation
            float dddx = (pAH - pAh) / (2 * errEpsilon);
            float dxddx = (dxx - dx) / errEpsilon;

            // A zero second derivative skips the step and keeps the parabola vertex.
            if (dxddx != 0)
            {
                at0 = at0 - dddx / dxddx;
                at0 = Mathf.Clamp(at0, 0f, 1f);
            }

            //Check error and determine if a further iteration is needed in order to refine the solution	
            if (i > 0 && Mathf.Abs(at0 - prev_at0) <= stopError)
            {
                return at0;
            }
            prev_at0 = at0;

            //Construct the polynomial and get the at0 pt that minimizes the globalError in the polynomial representation
            error[0] = (at[0] - at[1]) * (at[0] - at[2]) / ((at[0] - at[1]) * (at[0] - at[2])) * atp[0];//error from at0 polynomial pt
            error[1] = (at[1] - at[0]) * (at[1] - at[2]) / ((at[1] - at[0]) * (at[1] - at[2])) * atp[1];//error from at1 polynomial pt
            error[2] = (at[2] - at[0]) * (at[2] - at[1]) / ((at[2] - at[0]) * (at[2] - at[1])) * atp[2];//error from at2 polynomial pt
            error[3] =
                (at0 - at[1]) * (at0 - at[2]) / ((at[0] - at[1]) * (at[0] - at[2])) * atp[0] +
                (at0 - at[0]) * (at0 - at[2]) / ((at[1] - at[0]) * (at[1] - at[2])) * atp[1] +
                (at0 - at[0]) * (at0 - at[1]) / ((at[2] - at[0]) * (at[2] - at[1])) * atp[2]; //error from new pt = solution pt

            //search for the maximum error index
            int maxErrorIndex = 0;
            // error[0] to error[2] reduce to atp[0] to atp[2], because each fraction divides a
            // product by itself. error[3] is the fitted parabola's value at at0. The largest of
            // the four chooses the seed to replace; when error[3] wins, the seeds stay as they
            // are.
            for (int j = 1; j < 4; j++)
            {
                if (error[j] > error[maxErrorIndex])
                {
                    maxErrorIndex = j;
                }
            }

            //replace the point in P with the worst error by the new approximation
            if (maxErrorIndex <= 2) //if any but the error in current solution
            {
                at[maxErrorIndex] = at0;

                //verify that the changes made have not damaged the generated polynomial. ensures triangle
                //if damaged, set back to previous iteration
                for (int j = 0; j < 3; j++)
                {
                    for (int k = j + 1; k < 3; k++)
                    {
                        // Equal seeds would zero the parabola's denominators, so a duplicate is
                        // moved 0.0001 toward the middle of 0..1.
                        if (at[j] == at[k])
                        {
                            if (at[k] < 0.5)
                            {
                                at[k] = at[k] + 0.0001f;
                            }
                            else
                            {
                                at[k] = at[k] - 0.0001f;
                            }
                        }
                    }
                }
            }
        }

        return at0;
    }





    /** Gets a list containing the points of the spline without the duplicated first and last control points*/
    public Node[] GetCleanList()
    {
        // An empty curve gives null, not an empty array.
        if (mNodes.Length == 0)
        {
            return null;
        }
        if (mNodes.Length == 1)
        {
            return new Node[] { mNodes[0] };
        }
        if (mNodes.Length == 2)
        {
            return new Node[] { mNodes[0], mNodes[1] };
        }
        if (mNodes.Length == 3)
        {
            // Three- and four-node curves are listed in the order Interp passes them to QuadBez
            // and CubicBez.
            return new Node[] { mNodes[0], mNodes[2], mNodes[1] };
        }
        if (mNodes.Length == 4)
        {
            return new Node[] { mNodes[0], mNodes[3], mNodes[2], mNodes[1] };
        }

        //Normal CASE
        Node[] pts = new Node[mNodes.Length - 2];

        // Five or more nodes drop index 0 and the last index, the ends that the constructor
        // repeats.
        for (int i = 1; i < mNodes.Length - 1; i++)
        {
            pts[i - 1] = mNodes[i];
        }

        return pts;
    }
}
