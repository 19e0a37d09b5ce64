/*
 * Evaluates a quadratic Bézier curve from start, end and one control point, its derivative in t,
 * and a gizmo drawing of both.
 */
using UnityEngine;

public static class QuadBez{

	public static Vector3 Interp(Vector3 st, Vector3 en, Vector3 ctrl, float t){
		float oneMinus = (1f - t);
		return oneMinus * oneMinus * st + 2 * oneMinus * t * ctrl + t * t * en;
	}
	public static Vector3 Velocity(Vector3 st, Vector3 en, Vector3 ctrl, float t){
		// Derivative of Interp expanded in t: at t = 0 it gives 2(ctrl − st), at t = 1 it gives
		// 2(en − ctrl).
		return (2f * st - 4f * ctrl + 2f * en) * t + 2f * ctrl - 2f * st;
	}

	public static void GizmoDraw(Vector3 st, Vector3 en, Vector3 ctrl, float t){
		Gizmos.color = Color.red;
		Gizmos.DrawLine(st, ctrl);
		Gizmos.DrawLine(ctrl, en);
		Gizmos.color = Color.white;
		Vector3 oldPt = st;
		for(int i=1; i<=20; ++i){
			float t2 = i / 20f;
			Vector3 inter = Interp(st, en, ctrl, t2);
			Gizmos.DrawLine(inter, oldPt);
			oldPt = inter;
		}
		Gizmos.color = Color.blue;
		Vector3 loc = Interp(st, en, ctrl, t);
		Gizmos.DrawLine(loc, loc + Velocity(st, en, ctrl, t));
	}
}
