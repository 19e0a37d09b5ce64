/*
 * Evaluates a Catmull-Rom spline through an array of at least four points; the first and last only
 * shape the ends, so n points give n − 3 sections. Interp and Velocity spread t evenly over
 * sections, while InterpConstantSpeed picks a section by its share of the summed point-to-point
 * distances.
 */
using UnityEngine;

public static class CRSpline {

	public static Vector3 Interp(Vector3[] pts, float t) {
		int numSections = pts.Length - 3;
		// Clamping keeps t = 1 at the end of the last section; e.g. 6 points give 3 sections, and
		// t = 0.5 gives section 1 with u = 0.5.
		int currPt = Mathf.Min(Mathf.FloorToInt(t * (float)numSections), numSections - 1);
		float u = t * (float)numSections - (float)currPt;

		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];

		return .5f * (
			(-a + 3f * b - 3f * c + d) * (u * u * u)
			+ (2f * a - 5f * b + 4f * c - d) * (u * u)
			+ (-a + c) * u
			+ 2f * b
			);
	}

	public static Vector3 InterpConstantSpeed(Vector3[] pts, float t) {
		float sumLengths = 0;
		float[] lengths = new float[pts.Length - 1];
		for (int i = 0; i < pts.Length - 1; i++) {
			float length = (pts[i + 1] - pts[i]).magnitude;
			lengths[i] = length;
			sumLengths += length;
		}

		int numSections = pts.Length - 3;
		int currPt = 1;
		float currTotal = 0;
		double u = 0.0;
		// Walks sections from point 1 until t falls inside one's share of the total length; u is
		// t's position within that share, clamped afterwards.
		do {
			double minT = currTotal/sumLengths;
			double maxT = (currTotal + lengths[currPt])/sumLengths;
			u = ((double)t - minT)/(maxT - minT);
			if (u < 0 || u > 1) {
				currTotal += lengths[currPt];
				currPt++;
			} else {
				break;
			}
		} while (currPt < numSections + 1);
		currPt = Mathf.Min(currPt, numSections);

		u = Mathf.Clamp01((float)u);

		Vector3 a = pts[currPt - 1];
		Vector3 b = pts[currPt];
		Vector3 c = pts[currPt + 1];
		Vector3 d = pts[currPt + 2];

		return .5f * (
			(-a + 3f * b - 3f * c + d) * (float)(u * u * u)
			+ (2f * a - 5f * b + 4f * c - d) * (float)(u * u)
			+ (-a + c) * (float)u
			+ 2f * b
			);
	}

	public static Vector3 Velocity(Vector3[] pts, float t) {
		int numSections = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * (float)numSections), numSections - 1);
		float u = t * (float)numSections - (float)currPt;

		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];

		return 1.5f * (-a + 3f * b - 3f * c + d) * (u * u)
			+ (2f * a - 5f * b + 4f * c - d) * u
			+ .5f * c - .5f * a;
	}

	public static void GizmoDraw(Vector3[] pts, float t) {
		Gizmos.color = Color.white;
		// Starting from t = 0 lets the 20 segments span the whole curve.
		Vector3 oldPt = Interp(pts, 0);
		for (int i = 1; i <= 20; ++i) {
			float t2 = i / 20.0f;
			Vector3 inter = Interp(pts, t2);
			Gizmos.DrawLine(inter, oldPt);
			oldPt = inter;
		}
		Gizmos.color = Color.blue;
		Vector3 loc = Interp(pts, t);
		Gizmos.DrawLine(loc, loc + Velocity(pts, t));
	}
}
