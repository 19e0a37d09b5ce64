/*
 * Draws an arrow with Gizmos: a line from pos along direction and two head lines at its tip.
 */
using UnityEngine;

public static class DrawArrow
{
	public static void ForGizmo(Vector3 pos, Vector3 direction, float arrowHeadLength, float arrowHeadAngle)
	{
		Gizmos.DrawRay(pos, direction);
		if (direction == Vector3.zero)
			return;

		// The head lines point back from the tip, turned by arrowHeadAngle to either side.
		Quaternion look = Quaternion.LookRotation(direction);
		Vector3 right = look * Quaternion.Euler(0f, 180f + arrowHeadAngle, 0f) * Vector3.forward;
		Vector3 left = look * Quaternion.Euler(0f, 180f - arrowHeadAngle, 0f) * Vector3.forward;
		Gizmos.DrawRay(pos + direction, right * arrowHeadLength);
		Gizmos.DrawRay(pos + direction, left * arrowHeadLength);
	}
}
