/*
 * Evaluates a cubic Bézier curve from start, end and two control points, its derivative in t, and
 * a gizmo drawing of the control legs, a 20-segment polyline and the velocity at t.
 */
using UnityEngine;

public static class CubicBez{
	
	public static Vector3 Interp(Vector3 st, Vector3 en, Vector3 ctrl1, Vector3 ctrl2, float t){
		float oneMinus = (1f - t);
		return oneMinus * oneMinus * oneMinus * st + 3f  * oneMinus * oneMinus * t * ctrl1 + 3f * oneMinus * t * t * ctrl2 + t * t * t * en;
	}
	public static Vector3 Velocity(Vector3 st, Vector3 en, Vector3 ctrl1, Vector3 ctrl2, float t){
		// Derivative of Interp expanded in t; at t = 0 it reduces to 3(ctrl1 − st), the start
		// tangent.
		return (-3f * st + 9f * ctrl1 - 9f * ctrl2 + 3f * en) * t * t + (6f * st - 12f * ctrl1 + 6f * ctrl2) * t + -3f * st + 3f * ctrl1;
	}
	
	public static void GizmoDraw(Vector3 st, Vector3 en, Vector3 ctrl1, Vector3 ctrl2, float t){
		Gizmos.color = Color.red;
		Gizmos.DrawLine(st, ctrl1);
		Gizmos.DrawLine(ctrl2, en);
		Gizmos.color = Color.white;
		Vector3 oldPt = st;
		for(int i=1; i<=20; ++i){
			float t2 = i / 20f;
			Vector3 inter = Interp(st, en, ctrl1, ctrl2, t2);
			Gizmos.DrawLine(inter, oldPt);
			oldPt = inter;
		}
		Gizmos.color = Color.blue;
		Vector3 loc = Interp(st, en, ctrl1, ctrl2, t);
		Gizmos.DrawLine(loc, loc + Velocity(st, en, ctrl1, ctrl2, t));
	}
}
