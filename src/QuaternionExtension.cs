/*
 * Quaternion helpers used by the squad code in MathUtils: the four-component norm, the conjugate,
 * and logarithm and exponent. The last two map between a unit quaternion (cos a, v·sin a) and the
 * pure quaternion (0, v·a).
 */
using UnityEngine;

public static class QuaternionExtension {
	/// <summary>
	/// Function returns the length
	/// </summary>	
	public static float GetLength(this Quaternion q)
	{
		return Mathf.Sqrt(q.x*q.x + q.y*q.y + q.z*q.z + q.w*q.w);
	}
 
 	/// <summary>
 	/// Conjugate returns a rotation about the same angle but in the opposite direction. 
 	/// The rotation is (angle, -x, -y, -z). 
 	/// </summary>
 	public static Quaternion GetConjugate(this Quaternion q)
	{
  		return new Quaternion(-q.x, -q.y, -q.z, q.w);
 	}

 
 	/// <summary>
	/// Returns log of the passing quaternion
 	/// </summary>
 	public static Quaternion GetLogarithm(this Quaternion q)
	{
		Quaternion result = q;
		result.w = 0;
		// When |w| is 1 or more, or sin a is near zero, the vector part is kept as is and only w
		// is cleared.
		if(Mathf.Abs(q.w)<1)
		{
			float a = Mathf.Acos(q.w);
			float s = Mathf.Sin(a);
			if(Mathf.Abs(s)>0.0001)
			{
				float t = a/s;
				result.x = q.x*t;
				result.y = q.y*t;
				result.z = q.z*t;
			}
		}
		return result;
 	}
	/// <summary>
	/// Returns exponent of the passing quaternion
	/// </summary>
	public static Quaternion GetExp(this Quaternion q)
	{
		Quaternion result = q;
		float a = Mathf.Sqrt(q.x*q.x + q.y*q.y + q.z*q.z);
		float s = Mathf.Sin(a);
		result.w = Mathf.Cos(a);
		
		// For a near zero the vector part is left unscaled, matching the limit of sin a / a, which
		// is 1.
		if(Mathf.Abs(s)>0.0001)
		{
			float t = s/a;
			result.x = t * q.x;
			result.y = t * q.y;
			result.z = t * q.z;
		}
		return result;
	}
}
