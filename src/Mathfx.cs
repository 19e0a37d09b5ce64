/*
 * Math helpers beside Mathf: invalid float test, a remainder that never goes negative, and the
 * closest point on a line segment.
 */
using UnityEngine;

public static class Mathfx
{
	/// <summary>
	/// True for NaN and for positive or negative infinity.
	/// </summary>
	public static bool IsInvalid(float value)
	{
		return float.IsNaN(value) || float.IsInfinity(value);
	}

	/// <summary>
	/// Remainder of value / modulus moved into 0..modulus-1, so Modulus(-1, 4) gives 3.
	/// </summary>
	public static int Modulus(int value, int modulus)
	{
		int rest = value % modulus;
		return rest < 0 ? rest + modulus : rest;
	}

	/// <summary>
	/// The point of the segment lineStart-lineEnd closest to point; never beyond the ends.
	/// </summary>
	public static Vector3 NearestPointStrict(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
	{
		Vector3 line = lineEnd - lineStart;
		float sqrLength = line.sqrMagnitude;
		if (sqrLength == 0f)
			return lineStart;

		float t = Mathf.Clamp01(Vector3.Dot(point - lineStart, line) / sqrLength);
		return lineStart + line * t;
	}
}
