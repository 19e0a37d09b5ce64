/*
 * Evaluates a Spline at a parameter t in 0..1 and moves points along it. Each evaluation first
 * clamps and eases t, then picks the curve form from the node count: a point, a line, a quadratic
 * or cubic Bezier, or for five or more nodes a uniform Catmull-Rom chain through NodedCRSpline.
 * The MoveOnPath family advances t in fixed steps of 1/smoothnessFactor and spends a distance
 * budget on the straight chords between samples. The rotation, velocity and gizmo helpers all
 * reuse this same evaluation.
 */
using UnityEngine;
using System;

public partial class Spline
{

    //##################################################
    // Node Handling
    //##################################################

    [Serializable]
    public class Node
    {
        public Vector3 position;
        /// <summary>
        /// Uniform parameter, set by the Spline constructor from the node's index; the first and
        /// last real nodes get 0 and 1.
        /// </summary>
        public float t;
        /// <summary>
        /// Fraction of the straight-line input length that lies before this node.
        /// </summary>
        public float normalizedT;
        /// <summary>
        /// This node's deltaDistance divided by the total straight-line length.
        /// </summary>
        public float normalizedTDistance;
        /// <summary>
        /// Straight distance from this input point to the next one; 0 for the last.
        /// </summary>
        public float deltaDistance;
        public float roadDistance;
    }

    //##################################################

    public Vector3 Interp(float t, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        t = Ease(t, ease, easeIn, easeOut);

        // Five or more nodes rely on the repeated end nodes, because NodedCRSpline spans Length -
        // 3 segments. Three and four nodes pass the last node as the second argument and the
        // middle nodes after it.
        switch (mNodes.Length)
        {
            case 0:
                return Vector3.zero;
            case 1:
                return mNodes[0].position;
            case 2:
                return Vector3.Lerp(mNodes[0].position, mNodes[1].position, t);
            case 3:
                return QuadBez.Interp(mNodes[0].position, mNodes[2].position, mNodes[1].position, t);
            case 4:
                return CubicBez.Interp(mNodes[0].position, mNodes[3].position, mNodes[1].position, mNodes[2].position, t);
            default:
                return NodedCRSpline.Interp(mNodes, t);
        }
    }

    public Vector3 InterpConstantSpeed(float t, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        t = Ease(t, ease, easeIn, easeOut);

        if (mNodes.Length == 0)
        {
            return Vector3.zero;
        }
        if (mNodes.Length == 1)
        {
            return mNodes[0].position;
        }
        if (mNodes.Length == 2)
        {
            return Vector3.Lerp(mNodes[0].position, mNodes[1].position, t);
        }
        if (mNodes.Length == 3)
        {
            return QuadBez.Interp(mNodes[0].position, mNodes[2].position, mNodes[1].position, t);
        }
        if (mNodes.Length == 4)
        {
            return CubicBez.Interp(mNodes[0].position, mNodes[3].position, mNodes[1].position, mNodes[2].position, t);
        }

        // Only the Catmull-Rom case differs from Interp: ForcedInterpConstantSpeed spreads t over
        // segments in proportion to chord length.
        return NodedCRSpline.ForcedInterpConstantSpeed(mNodes, t);

    }

    //##################################################

    public Vector3 SqrMoveOnPath(float pathPos, float maxDistance, float smoothnessFactor = 100f, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        // Both the budget and each step's cost are squared. maxDistance 10 gives 100; chords of
        // length 3 cost 9 each, so eleven chords fit before the twelfth exceeds the remaining 1.
        // The result is always a sample point, with no partial move.
        float MaxDistance2 = maxDistance * maxDistance;

        float t = Mathf.Clamp01(pathPos);
        Vector3 current = Interp(t, ease, easeIn, easeOut);
        Vector3 last = current;
        float sign = maxDistance < 0 ? -1 : 1;
        float sqrDist;

        // The first pass compares a point with itself, costs nothing and only advances t. The sign
        // lets a negative maxDistance walk toward 0, and the t tests stop the walk at either end.
        while ((sqrDist = (current - last).sqrMagnitude) <= MaxDistance2 && ((sign > 0 && t < 1f) || (sign < 0 && t > 0)))
        {
            last = current;
            MaxDistance2 -= sqrDist;
            t = Mathf.Clamp01(t + sign / smoothnessFactor);
            current = Interp(t, ease, easeIn, easeOut);
        }


        current = last;
        return current;
    }

    public Vector3 MoveOnPath(float pathPos, float maxDistance, float smoothnessFactor = 100f, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        // The walk starts from the curve point at pathPos, not from wherever the caller's object
        // is.
        float t = Mathf.Clamp01(pathPos);
        Vector3 current = Interp(t, ease, easeIn, easeOut);
        Vector3 last = current;
        float sign = maxDistance < 0 ? -1 : 1;
        float distanceToCover = Mathf.Abs(maxDistance);
        float distance;

        // Each pass spends the chord from the previous sample. With samples 0.5 apart and
        // maxDistance 1.2, two chords use 1.0, and the loop stops when the third (0.5) exceeds the
        // remaining 0.2.
        while ((distance = (current - last).magnitude) <= distanceToCover && ((sign > 0 && t < 1f) || (sign < 0 && t > 0)))
        {
            last = current;
            distanceToCover -= distance;
            t = Mathf.Clamp01(t + sign / smoothnessFactor);
            current = Interp(t, ease, easeIn, easeOut);
        }

        // The leftover budget buys a straight move toward the next sample. MoveTowards never
        // passes its target, so at the path end the result stops on the final point.
        if (distance != 0)
        {
            last = Vector3.MoveTowards(last, current, distanceToCover);
        }

        return last;
    }

    public Vector3 MoveOnPath(ref float pathPos, out float remainder, float maxDistance, float smoothnessFactor = 100f,
                                    EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        float t = Mathf.Clamp01(pathPos);

        Vector3 current = Interp(t, ease, easeIn, easeOut);
        Vector3 last = current;
        float sign = maxDistance < 0 ? -1 : 1;
        float distanceToCover = Mathf.Abs(maxDistance);
        float distance;

        while ((distance = (current - last).magnitude) <= distanceToCover && ((sign > 0 && t < 1f) || (sign < 0 && t > 0)))
        {
            last = current;
            distanceToCover -= distance;
            t = Mathf.Clamp01(t + sign / smoothnessFactor);
            current = Interp(t, ease, easeIn, easeOut);
        }

        // remainder is the budget left before the final straight move. pathPos becomes the t of
        // the sample being moved toward, which lies ahead of the returned point.
        remainder = distanceToCover;
        pathPos = t;

        if (distance != 0)
        {
            last = Vector3.MoveTowards(last, current, distanceToCover);
        }
        return last;
    }

    public Vector3 MoveOnPath(Vector3 currentPosition, ref float pathPosition, float maxSpeed = 1f, float smoothnessFactor = 100f,
                                EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {

        // Frame-based: the budget is maxSpeed per second times the frame time. It is measured from
        // the object's actual position, and the object only ever moves toward t = 1.
        maxSpeed *= Time.deltaTime;

        pathPosition = Mathf.Clamp01(pathPosition);

        Vector3 interp = Interp(pathPosition, ease, easeIn, easeOut);

        float distance;

        // Each sample the object reaches becomes its position, and pathPosition advances to the
        // next sample. pathPosition therefore names the sample being approached, and the loop ends
        // once that sample is at t = 1.
        while ((distance = (interp - currentPosition).magnitude) <= maxSpeed && pathPosition < 1)
        {
            currentPosition = interp;
            maxSpeed -= distance;
            pathPosition = Mathf.Clamp01(pathPosition + 1f / smoothnessFactor);
            interp = Interp(pathPosition, ease, easeIn, easeOut);
        }

        if (distance != 0)
        {
            currentPosition = Vector3.MoveTowards(currentPosition, interp, maxSpeed);
        }

        return currentPosition;
    }

    public Vector3 MoveOnPath(Vector3 currentPosition, ref float pathPosition, ref Quaternion rotation, float maxSpeed = 1f, float smoothnessFactor = 100f,
                                                                   EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        Vector3 position = MoveOnPath(currentPosition, ref pathPosition, maxSpeed, smoothnessFactor, ease, easeIn, easeOut);

        // Faces along this call's movement. An object that did not move gets the identity rotation
        // rather than keeping its previous one.
        rotation = position.Equals(currentPosition) ? Quaternion.identity : Quaternion.LookRotation(position - currentPosition);

        return position;
    }

    public Quaternion RotationBetween(float t1, float t2, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        return Quaternion.LookRotation(Interp(t2, ease, easeIn, easeOut) - Interp(t1, ease, easeIn, easeOut));
    }

    //Calculates the rotation in the direction the curve is moving in time t
    public Quaternion RotationIn(float t)
    {
        t = Mathf.Clamp01(t);
        #region Normal Mode
        // Near the end, t is pulled back so that t + 0.0001 stays within 0..1; otherwise both
        // samples would clamp to 1 and the direction would be zero. t = 1 becomes the pair 0.9999
        // and 1.
        if (t >= 0.9999f)
        {
            t -= 0.0001f;
        }
        return RotationBetween(t, t + 0.0001f);
        #endregion
    }

    public Vector3 Velocity(float t, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        t = Ease(t, ease, easeIn, easeOut);

        // For five or more nodes this returns the Catmull-Rom derivative with respect to the
        // segment's local parameter.
        switch (mNodes.Length)
        {
            case 0:
                return Vector3.zero;
            case 1:
                return Vector3.zero;
            case 2:
                return mNodes[1].position - mNodes[0].position;
            case 3:
                return QuadBez.Velocity(mNodes[0].position, mNodes[2].position, mNodes[1].position, t);
            case 4:
                return CubicBez.Velocity(mNodes[0].position, mNodes[3].position, mNodes[1].position, mNodes[2].position, t);
            default:
                return NodedCRSpline.Velocity(mNodes, t);
        }
    }

    //##################################################

    public void GizmoDrawCurve(int samples = -1, Vector3? _offset = null, bool _colouredIntervals = false,
                               EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        if (!_offset.HasValue)
        {
            _offset = Vector3.zero;
        }

        // A count of 0 draws straight lines between nodes. A negative count uses one sample per
        // world unit of mSize, and a positive count is used as given.
        if (samples != 0)
        {
            if (samples < 0)
            {
                samples = (int)mSize;
            }

            Vector3 prev = Interp(0f, EasingType.Linear) + _offset.Value;

            for (int i = 1; i < samples + 1; i++)
            {
                float currTime = (float)i / (float)samples;
                Vector3 curr = Interp(currTime, ease, easeIn, easeOut) + _offset.Value;
                if (_colouredIntervals)
                {
                    // Each sampled segment takes the gradient entry for its share of t; with four
                    // colours, currTime 0.6 picks entry 2.
                    Gizmos.color = Props.COLOR_GRADIENT[Mathf.Clamp(Mathf.FloorToInt(currTime * Props.COLOR_GRADIENT.Length), 0, Props.COLOR_GRADIENT.Length - 1)];
                }
                Gizmos.DrawLine(curr, prev);
                prev = curr;
            }
        }
        else
        {
            for (int i = 0; i < mNodes.Length - 1; i++)
            {
                if (_colouredIntervals)
                {
                    Gizmos.color = Props.COLOR_GRADIENT[Mathf.Clamp(Mathf.FloorToInt((float)i / (mNodes.Length - 1) * Props.COLOR_GRADIENT.Length), 0, Props.COLOR_GRADIENT.Length - 1)];
                }
                Gizmos.DrawLine(mNodes[i].position + _offset.Value, mNodes[i + 1].position + _offset.Value);
            }
        }

        // Every node gets a sphere, so each repeated end node is drawn twice at the same spot.
        for (int i = 0; i < mNodes.Length; i++)
        {
            Gizmos.DrawSphere(mNodes[i].position + _offset.Value, 0.25f);
        }
    }

    public void GizmoDrawVelocity(float t, Vector3? _offset = null, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        if (!_offset.HasValue)
        {
            _offset = Vector3.zero;
        }

        Vector3 pos = Interp(t, ease, easeIn, easeOut) + _offset.Value;
        // The velocity vector is drawn unscaled from the curve point.
        Gizmos.DrawLine(pos, pos + Velocity(t, ease, easeIn, easeOut));
    }

    private static float Ease(float t, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        t = Mathf.Clamp01(t);

        // With both flags false, t is only clamped and Easing is not called.
        if (easeIn && easeOut)
        {
            t = Easing.EaseInOut(t, ease);
        }
        else if (easeIn)
        {
            t = Easing.EaseIn(t, ease);
        }
        else if (easeOut)
        {
            t = Easing.EaseOut(t, ease);
        }

        return t;
    }

    //##################################################

    public static class NodedCRSpline
    {
        //t from 0 to 1
        public static Vector3 Interp(Node[] pts, float t)
        {
            // Splits global t over Length - 3 segments of four consecutive nodes each. The index
            // is capped at the last segment, so t = 1 evaluates that segment at local 1, which
            // lands on node Length - 2, the last real point.
            float globalIndex = pts.Length - 3;
            int idxNode = Mathf.Min(Mathf.FloorToInt(t * globalIndex), (int)globalIndex - 1);
            float _t = t * globalIndex - idxNode;

            Vector3 P0 = pts[idxNode].position;
            Vector3 P1 = pts[idxNode + 1].position;
            Vector3 P2 = pts[idxNode + 2].position;
            Vector3 P3 = pts[idxNode + 3].position;

            // Local 0 gives P1 and local 1 gives P2, so the curve passes through every node except
            // the two outermost.
            return 0.5f * ((-P0 + 3 * P1 - 3 * P2 + P3) * (_t * _t * _t) + (2 * P0 - 5 * P1 + 4 * P2 - P3) * (_t * _t) + (-P0 + P2) * _t + 2 * P1);
        }

        //Return corresponding point on stepped curve using the Stepwise Interpolation Algorithm 
        //http://www.flipcode.com/archives/Articles_and_Tutorials/Steps_3.shtml
        //Time Complexity = N = pts.Lenght
        public static Vector3 InterpConstantSpeed(Node[] pts, float t)
        {
            //Iterative approach
            int length = pts.Length - 3;
            // Walks segments from node 1, adding pts[i].normalizedTDistance to simulatedTime as each
            // segment's width, until t falls inside a segment. That segment is then evaluated with
            // tt as its local parameter.
            int i = 1;
            float simulatedTime = 0;
            double tt = 0;

            do
            {
                double maxSimulatedTime = simulatedTime;
                double minSimulatedTime = simulatedTime + pts[i].normalizedTDistance;
                tt = (t - maxSimulatedTime) / (minSimulatedTime - maxSimulatedTime);

                if (tt < 0 || tt > 1)
                {
                    simulatedTime += pts[i].normalizedTDistance;
                    i++;
                }
                else
                {
                    break;
                }
            } while (i < length + 1);

            tt = Mathf.Clamp01((float)tt);
            Vector3 P0 = pts[i - 1].position;
            Vector3 P1 = pts[i].position;
            Vector3 P2 = pts[i + 1].position;
            Vector3 P3 = pts[i + 2].position;

            return 0.5f * ((-P0 + 3 * P1 - 3 * P2 + P3) * (float)(tt * tt * tt) + (2 * P0 - 5 * P1 + 4 * P2 - P3) * (float)(tt * tt) + (-P0 + P2) * (float)tt + 2 * P1);

        }

        //Return corresponding point on stepped curve using the Stepwise Interpolation Algorithm 
        //http://www.flipcode.com/archives/Articles_and_Tutorials/Steps_3.shtml
        // The difference with original algorithm is that here simulatedTimes are calculated
        //Time Complexity = N = pts.Lenght
        public static Vector3 ForcedInterpConstantSpeed(Node[] pts, float t)
        {
            //Iterative approach
            int length = pts.Length - 3;
            // The links to the repeated ends have zero length, so they add nothing to the total.
            float totalLength = 0;
            float[] localLengths = new float[pts.Length - 1];
            //Calculate Individual and Total Length of the Path.
            for (int i = 0; i < pts.Length - 1; i++)
            {
                float delta = (pts[i + 1].position - pts[i].position).magnitude;
                localLengths[i] = delta;
                totalLength += delta;
            }

            int j = 1;
            float simulatedTime = 0;
            double tt = 0;

            // Segment j owns a share of t equal to its chord from node j to j + 1 over the total.
            // With chords 0, 2, 6, 2, 0 (total 10), t = 0.5 skips segment 1 (0 to 0.2) and lands
            // in segment 2 (0.2 to 0.8) at tt = 0.5.
            do
            {
                double maxSimulatedTime = simulatedTime / totalLength;
                double minSimulatedTime = (simulatedTime + localLengths[j]) / totalLength;
                tt = (t - maxSimulatedTime) / (minSimulatedTime - maxSimulatedTime);

                if (tt < 0 || tt > 1)
                {
                    simulatedTime += localLengths[j];
                    j++;
                }
                else
                {
                    break;
                }
            } while (j < length + 1);

            tt = Mathf.Clamp01((float)tt);
            Vector3 P0 = pts[j - 1].position;
            Vector3 P1 = pts[j].position;
            Vector3 P2 = pts[j + 1].position;
            Vector3 P3 = pts[j + 2].position;

            return 0.5f * ((-P0 + 3 * P1 - 3 * P2 + P3) * (float)(tt * tt * tt) + (2 * P0 - 5 * P1 + 4 * P2 - P3) * (float)(tt * tt) + (-P0 + P2) * (float)tt + 2 * P1);
        }

        //t from 0 to 1
        public static Vector3 Velocity(Node[] pts, float t)
        {
            int length = pts.Length - 3;
            // Uses the same segment mapping as Interp above.
            int idxNode = Mathf.Min(Mathf.FloorToInt(t * length), length - 1);
            float _t = t * length - idxNode;

            Vector3 P0 = pts[idxNode].position;
            Vector3 P1 = pts[idxNode + 1].position;
            Vector3 P2 = pts[idxNode + 2].position;
            Vector3 P3 = pts[idxNode + 3].position;

            // This is the derivative of the Interp polynomial with respect to the segment-local
            // parameter.
            return 1.5f * (-P0 + 3 * P1 - 3 * P2 + P3) * (_t * _t) +
                (2 * P0 - 5 * P1 + 4 * P2 - P3) * _t +
                0.5f * P2 - 0.5f * P0;
        }

        public static void GizmoDraw(Node[] pts, int samples)
        {
            // Draws samples straight lines through evenly spaced t values, with no easing.
            Vector3 prev = Interp(pts, 0);

            for (int i = 1; i < samples + 1; i++)
            {
                float currTime = (float)i / (float)samples;
                Vector3 curr = Interp(pts, currTime);
                Gizmos.DrawLine(curr, prev);
                prev = curr;
            }
        }

    }


}
