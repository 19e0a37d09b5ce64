/*
 * Static Spline helpers that work on raw point arrays wrapped in Path instead of on stored nodes.
 * Path converts implicitly from Vector3, Transform and GameObject arrays. Interp, Velocity and
 * MoveOnPath mirror the instance versions, but they rebuild the repeated end points with Wrap on
 * every Catmull-Rom evaluation. The gizmo helpers draw the curve by sampling this static Interp.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/* KEPT FOR REFERENCE IN PATH IMPLEMENTATIONS */

public partial class Spline
{
    public class Path
    {
        private Vector3[] _path;

        public Vector3[] path { 	get { return _path; } 
		                            set { _path = value; }
        }

        public int Length
        {
            // A null array counts as zero points.
            get { return path != null ? path.Length : 0; }
        }

        public Vector3 this[int index]
        {
            get { return path[index]; }
        }


        public static implicit operator Spline.Path(Vector3[] path)
        {
            Spline.Path ret = new Spline.Path();
            // Stores the caller's array without copying, so later changes to it show through the
            // Path.
            ret.path = path;
            return ret;
        }

        public static implicit operator Vector3[] (Spline.Path p)
        {
            // Returns the wrapped array itself; a null Path gives a new empty array.
            return p != null ? p.path : new Vector3[0] { };
        }

        public static implicit operator Spline.Path(Transform[] path)
        {
            // Positions are read once, at conversion, so moving the objects afterwards does not
            // change the Path.
            List<Vector3> list = new List<Vector3>();
            for (int i = 0; i < path.Length; i++)
            {
                list.Add(path[i].position);
            }

            Spline.Path ret = new Spline.Path();
            ret.path = list.ToArray();
            return ret;
        }

        public static implicit operator Spline.Path(GameObject[] path)
        {
            List<Vector3> list = new List<Vector3>();
            for (int i = 0; i < path.Length; i++)
            {
                list.Add(path[i].transform.position);
            }

            Spline.Path ret = new Spline.Path();
            ret.path = list.ToArray();
            return ret;
        }
    }


    public static Vector3 Interp(Path pts, float t, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        t = Ease(t, ease, easeIn, easeOut);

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

        // Each call allocates a copy with repeated ends before handing it to CRSpline.
        return CRSpline.Interp(Wrap(pts), t);
    }

    public static Vector3 InterpConstantSpeed(Path pts, float t, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        t = Ease(t, ease, easeIn, easeOut);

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

        return CRSpline.InterpConstantSpeed(Wrap(pts), t);
    }

    //##################################################

    public static Vector3 MoveOnPath(Path pts, Vector3 currentPosition, ref float pathPosition, float maxSpeed = 1f, float smoothnessFactor = 100f,
                                                          EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        // Same frame-based walk as the instance MoveOnPath. Every sample repeats the dispatch and,
        // for five or more points, a Wrap allocation.
        maxSpeed *= Time.deltaTime;

        pathPosition = Mathf.Clamp01(pathPosition);

        Vector3 interp = Interp(pts, pathPosition, ease, easeIn, easeOut);

        float distance;

        while ((distance = (interp - currentPosition).magnitude) <= maxSpeed && pathPosition < 1)
        {
            currentPosition = interp;
            maxSpeed -= distance;
            pathPosition = Mathf.Clamp01(pathPosition + 1f / smoothnessFactor);
            interp = Interp(pts, pathPosition, ease, easeIn, easeOut);
        }

        if (distance != 0)
        {
            currentPosition = Vector3.MoveTowards(currentPosition, interp, maxSpeed);
        }

        return currentPosition;
    }

    public static Vector3 MoveOnPath(Path pts, Vector3 currentPosition, ref float pathPosition, ref Quaternion rotation, float maxSpeed = 1f, float smoothnessFactor = 100f,
                               EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        Vector3 position = MoveOnPath(pts, currentPosition, ref pathPosition, maxSpeed, smoothnessFactor, ease, easeIn, easeOut);

        rotation = position.Equals(currentPosition) ? Quaternion.identity : Quaternion.LookRotation(position - currentPosition);

        return position;
    }

    public static Quaternion RotationBetween(Path pts, float t1, float t2, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        return Quaternion.LookRotation(Interp(pts, t2, ease, easeIn, easeOut) - Interp(pts, t1, ease, easeIn, easeOut));
    }

    //##################################################


    public static Vector3 Velocity(Path pts, float t, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        t = Ease(t, ease, easeIn, easeOut);

        if (pts.Length == 0)
        {
            return Vector3.zero;
        }
        if (pts.Length == 1)
        {
            return Vector3.zero;
        }
        if (pts.Length == 2)
        {
            return pts[1] - pts[0];
        }
        if (pts.Length == 3)
        {
            return QuadBez.Velocity(pts[0], pts[2], pts[1], t);
        }
        if (pts.Length == 4)
        {
            return CubicBez.Velocity(pts[0], pts[3], pts[1], pts[2], t);
        }

        return CRSpline.Velocity(Wrap(pts), t);
    }

    //##################################################

    public static Vector3[] Wrap(Vector3[] path)
    {
        // [a, b, c] becomes [a, a, b, c, c]. An empty array throws on path[0]; the callers here
        // only wrap five or more points.
        Vector3[] pts = new Vector3[path.Length + 2];

        pts[0] = path[0];
        for (int i = 1; i <= path.Length; i++)
        {
            pts[i] = path[i - 1];
        }
        pts[path.Length + 1] = path[path.Length - 1];

        return pts;
    }

    public static void GizmoDraw(Vector3[] pts, float t, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        Gizmos.color = Color.white;

        // The Vector3 array converts to Path implicitly. Twenty fixed segments are drawn in white,
        // then the velocity at t in blue.
        Vector3 prev = Interp(pts, 0, EasingType.Linear);

        for (int i = 1; i <= 20; i++)
        {
            float currTime = (float)i / 20f;
            Vector3 curr = Interp(pts, currTime, ease, easeIn, easeOut);
            Gizmos.DrawLine(curr, prev);
            prev = curr;
        }

        Gizmos.color = Color.blue;
        Vector3 pos = Interp(pts, t, ease, easeIn, easeOut);
        Gizmos.DrawLine(pos, pos + Velocity(pts, t, ease, easeIn, easeOut));
    }

    public static void GizmoDrawCurve(Vector3[] pts, float samples, EasingType ease = EasingType.Linear, bool easeIn = true, bool easeOut = true)
    {
        // Samples like the instance GizmoDrawCurve, but with a caller-given float count and no
        // node markers.
        Vector3 prev = Interp(pts, 0, EasingType.Linear);

        for (int i = 1; i <= samples; i++)
        {
            float currTime = (float)i / samples;
            Vector3 curr = Interp(pts, currTime, ease, easeIn, easeOut);
            Gizmos.DrawLine(curr, prev);
            prev = curr;
        }
    }
}
