/*
 * Shared math toolbox with overlap tests for box and sphere colliders, colour helpers, random
 * draws, and vector and quaternion interpolation including the squad spline. It also applies
 * frame-rate independent friction. The unseeded draws share one System.Random, while
 * RandomRangeWithSeed borrows UnityEngine.Random and puts its seed back. The squad helpers rely on
 * QuaternionExtension for conjugate, logarithm and exponent.
 */
using System;
using UnityEngine;


public static class MathUtils
{
    // constants
	public const float HALF_PI = Mathf.PI / 2;
	public const float FOURTH_PI = Mathf.PI / 4;
	public const float TWO_PI = Mathf.PI * 2;

    // random generator used in Math utils
    private static System.Random sRandom = new System.Random();

	#region Collision checks
	/// <summary>
	/// Returns true if 2 colliders are overlapping
	/// These are overlap checks, not to be confused with collision detection! We don't care about contact points we only want to know if the colliders are intersecting
	/// </summary>
	/// <param name="box">Box collider.</param>
	/// <param name="sphere">Sphere collider.</param>
	public static bool DoCollidersOverlap( BoxCollider box, SphereCollider sphere )
	{
		
		// The sphere center is moved to world space and then into the box's local space, where the
		// box is axis-aligned.
		var sphereWorldCenter = sphere.transform.localToWorldMatrix.MultiplyPoint3x4(sphere.center);
		// find the sphere's center in the box's coordinate space
		var localSphere = box.transform.worldToLocalMatrix.MultiplyPoint3x4(sphereWorldCenter);

		// scale the local sphere center, which is in our box space, so we can treat the box as an AABB
		localSphere.x *= box.transform.localScale.x;
		localSphere.y *= box.transform.localScale.y;
		localSphere.z *= box.transform.localScale.z;

		// find the sphere's radius in terms of the box's space
		var sphereRadius = sphere.radius * sphere.transform.GetUniformScaling();

		// we need to scale the size of our BoxCollider to take into account the scale of our transform
		var scaledSize = new Vector3(box.size.x * box.transform.localScale.x, box.size.y * box.transform.localScale.y, box.size.z * box.transform.localScale.z);
		var scaledCenter = new Vector3(box.center.x * box.transform.localScale.x, box.center.y * box.transform.localScale.y, box.center.z * box.transform.localScale.z);


		// now we have an axis-aligned box in the box's space and a sphere within the same space. Time to do some math.
		var min = scaledCenter - scaledSize * 0.5f;
		var max = scaledCenter + scaledSize * 0.5f;
		
		var radiusSquared = sphereRadius * sphereRadius;  // square the radius to do less squareroots
		// Closest-point test: on each axis only the part of the center lying outside [min, max]
		// counts, and those parts are squared and summed. An axis alone farther out than the
		// radius returns false at once. Example: box from -1 to 1, center at x=1.5, y=z=0, radius
		// 1. Only x adds 0.25, and 0.25 ≤ 1, so they overlap.
		var dist = 0f;
	
		// x, y and z
		for(var d = 0; d < 3; d++)
		{
			var smaller = localSphere[d] - min[d];
			if(smaller < 0)
			{
				// check if the sphere is at least radius close to box's edge
				if(smaller < -sphereRadius)
					return false;

				// sphere's center is outside the box on this axis, add the squared distance
				dist += smaller * smaller;
			}
			else
			{
				smaller = localSphere[d] - max[d];
				if(smaller > 0)
				{
					if(smaller > sphereRadius)
						return false;
					
					dist += smaller * smaller;
				}
			}
		}
		
		return dist <= radiusSquared;
		
	}
	
	
	/// <summary>
	/// Two spheres overlap when their world-space centers are at most the sum of their scaled radii
	/// apart; touching counts as overlapping.
	/// </summary>
	public static bool DoCollidersOverlap( SphereCollider sphere_1, SphereCollider sphere_2 )
	{
		// transform center to world space
		Vector3 pos1 = sphere_1.transform.localToWorldMatrix.MultiplyPoint3x4(sphere_1.center);
		Vector3 pos2 = sphere_2.transform.localToWorldMatrix.MultiplyPoint3x4(sphere_2.center);
		
		// obtain radius with respect to transform
		float radius1 = sphere_1.radius * sphere_1.transform.GetUniformScaling();
		float radius2 = sphere_2.radius * sphere_2.transform.GetUniformScaling();

		return	(	Vector3.Distance(pos1 , pos2) <= (radius1 + radius2)	);

	}

	/// <summary>
	/// Picks the test from the concrete collider types in either order; box-box and any other
	/// pairing log an error and return false.
	/// </summary>
	public static bool DoCollidersOverlap( Collider collider_1, Collider collider_2 )
	{
		BoxCollider box_1 = collider_1 as BoxCollider;
		BoxCollider box_2 = collider_2 as BoxCollider;

		SphereCollider sphere_1 = collider_1 as SphereCollider;
		SphereCollider sphere_2 = collider_2 as SphereCollider;


		if( box_1 && sphere_2 ) 
		{
			return DoCollidersOverlap( box_1, sphere_2 );
		}
		else if( box_2 && sphere_1 )
		{
			return DoCollidersOverlap( box_2, sphere_1 );
		}
		else if( sphere_1 && sphere_2 )
		{
			return DoCollidersOverlap( sphere_1, sphere_2 );
		}

		Debug.LogError("unsupported collider types");
		return false;
		
	}
	#endregion


	#region Color manipulations

	/// <summary>
	/// Computes if color values are equal
	/// </summary>
	public static bool Color32Equal(Color32 c1, Color32 c2)
	{
		return  c1.r == c2.r &&
				c1.g == c2.g &&
				c1.b == c2.b &&
				c1.a == c2.a;
	}

	/// <summary>
	/// Interpolates between two values using a linear function by a given amount.
	/// </summary>
	/// <remarks>
	/// See http://www.xnawiki.com/index.php/XNA_Primer :: Understanding_Lerp  
	/// for more detail on this.
	/// </remarks>
	/// <param name="value1">Source value.</param>
	/// <param name="value2">Source value.</param>
	/// <param name="amount">Weighting value.</param>
	/// <returns>Interpolated value.</returns>
	public static Color Lerp(Color _value1, Color _value2, float _amount)
	{
		// Each channel, alpha included, is interpolated on its own; Mathf.Lerp clamps the amount
		// to [0, 1].
		return new Color(Mathf.Lerp(_value1.r, _value2.r, _amount),
		                 Mathf.Lerp(_value1.g, _value2.g, _amount),
		                 Mathf.Lerp(_value1.b, _value2.b, _amount),
		                 Mathf.Lerp(_value1.a, _value2.a, _amount));
	}
	public static Color SetAlpha(this Color _color, float _alpha)
	{
		return new Color(_color.r, _color.g, _color.b, _alpha);
	}
	#endregion

	#region Randomness

    /// <summary>
    /// returns a float from [minV;maxV] using the given seed
    /// </summary>
	public static float RandomRangeWithSeed( int seed, float minV, float maxV)
	{
		// The global seed is saved and restored around the draw, so the same seed and range always
		// give the same value.
		int backup = UnityEngine.Random.seed;
		UnityEngine.Random.seed = seed;
		float val = UnityEngine.Random.Range (minV, maxV);
		UnityEngine.Random.seed = backup;
		return val;
	}


    #region RandomBetween
    public static float RandomBetween(float _min, float _max)
    {
        // The result lies in [_min, _max), since NextDouble never reaches 1.
        return _min + (float)(sRandom.NextDouble() * (_max - _min));
    }

    public static ulong RandomBetween(ulong _min, ulong _max)
    {
        // The difference is taken in ulong, so _max must not be below _min, or it wraps around.
        // The scaled fraction is truncated toward zero.
        return _min + (ulong)(sRandom.NextDouble() * (_max - _min));
    }

    public static byte RandomBetween(byte _min, byte _max)
    {
        // Next(n) returns 0..n-1, so _max itself is never returned and equal bounds give _min. A
        // _max below _min makes the argument negative, and Next throws.
        return (byte)(_min + sRandom.Next(_max - _min));
    }
    #endregion

    /// <summary>
    /// Test to see if probability test for success
    /// </summary>
    /// <param name="_successProbability"> the probability. Range: [0;1]. 0 is failure, 1 is success </param>
    /// <returns> returns true if the probability is higher than a random number in [0;1[ </returns>
    public static bool isEventSuccessfull(float _successProbability)
    {
        // A probability of 1 or more always succeeds; a negative one never does.
        return (sRandom.NextDouble() <= _successProbability);
    }

    /// <summary>
    /// Test a set probabilities
    /// </summary>
    /// <param name="_successProbability">Array of probabilities with sum=1.0</param>
    /// <returns>the index of the probability that was successfull. 0 if no probabilites were ok</returns>
    public static int isEventSuccessfull(float[] _successProbability)
    {
        //randomval can become 0, but never reaches 1
        double randomVal = sRandom.NextDouble();
        float fromRange = 0.0f;
        float toRange = 0.0f;

        // Each entry owns the slice (from, to] of [0, 1) that follows the entries before it.
        // Example: with [0.2, 0.5, 0.3] and a draw of 0.6, the draw misses (0, 0.2] and lands in
        // (0.2, 0.7], so 1 is returned. An entry of exactly 1.0 wins as soon as it is reached. 0
        // is also returned when no slice holds the draw, such as a draw of 0 or entries summing
        // below it.
        for (int i = 0; i < _successProbability.Length; i++)
        {
            //100% probability chance for this to happen
            if (_successProbability[i] == 1.0f)
            {
                return i;
            }

            toRange = _successProbability[i] + fromRange;

            //if probability is 0, then we will always return false
            //this excludes the randomval = 0 case for false positives
            if (_successProbability[i] != 0.0f && randomVal > fromRange && randomVal <= toRange)//from (exclusive) to (inclusive)
            {
                return i;
            }
            fromRange = toRange;
        }

        return 0;
    }

	/// <summary>
	/// Returns a random direction vector
	/// </summary>
	/// <returns></returns>
	public static Vector2 getRandomDirection()
	{
        // A uniform angle in [0, 2π) turned into a unit vector.
        float randomAngle = MathUtils.RandomBetween(0.0f, TWO_PI);
		Vector2 direction = new Vector2(  Mathf.Cos(randomAngle),
                                          Mathf.Sin(randomAngle)  );
		return direction;
	}

	#endregion


	#region Lerps
	/// <summary>
	/// Interpolates between two values using a linear function by a given amount.
	/// </summary>
	/// <remarks>
	/// See http://www.xnawiki.com/index.php/XNA_Primer :: Understanding_Lerp  
	/// for more detail on this.
	/// </remarks>
	/// <param name="value1">Source value.</param>
	/// <param name="value2">Source value.</param>
	/// <param name="amount">Weighting value.</param>
	/// <returns>Interpolated value.</returns>
	public static  Vector2 Lerp( Vector2 _value1,  Vector2 _value2, float _amount)
	{
		return new Vector2(Mathf.Lerp(_value1.x, _value2.x, _amount),
		                   Mathf.Lerp(_value1.y, _value2.y, _amount));
	}

	/// <summary>
	/// Performs an spherical linear interpolation between two quaternions.
	/// </summary>
	/// <remarks>
	/// See the Quaternion Calculus and Fast Animation article by Ken Shoemake
	/// (http://www.cs.ucr.edu/~vbz/resources/quatut.pdf)
	/// </remarks>
	/// <param name="value1">Source quaternion.</param>
	/// <param name="value2">Source quaternion.</param>
	/// <param name="amount">Relative weight of second source quaternion.</param>
	/// <returns>Interpolated quaternion.</returns>
	public static Quaternion Slerp( Quaternion p, Quaternion q, float t)
	{
		Quaternion r;

		// The dot product is the cosine of the half-angle between the rotations. The outer test
		// steers away from the nearly opposite case, and the inner one from the nearly identical
		// case.
		float cosaOver2 = Quaternion.Dot( p, q );

		if ( 1.0f + cosaOver2 > 0.00001f )
		{
			float weightP, weightQ;
			if ( 1.0f - cosaOver2 > 0.00001f )
			{
				// Slerp weights are sin((1-t)a)/sin a and sin(ta)/sin a; for a = π/2 and t = 0.5
				// both come to about 0.707.
				float a = Mathf.Acos( cosaOver2 );
				float oneOverSinA = 1.0f / Mathf.Sin( a );

				weightP = Mathf.Sin( (1.0f - t) * a ) * oneOverSinA;
				weightQ = Mathf.Sin( t * a ) * oneOverSinA;
			}
			else
			{
				// Use linear interpolation.
				weightP = 1.0f - t;
				weightQ = t;
			}

			r.x = weightP*p.x + weightQ*q.x;
			r.y = weightP*p.y + weightQ*q.y;
			r.z = weightP*p.z + weightQ*q.z;
			r.w = weightP*p.w + weightQ*q.w;
		}
		else
		{
			// For nearly opposite inputs q is not read; the result mixes p's components with sine
			// weights over t·π/2.
			float oneMinusT = 1-t;
			float r1= Mathf.Sin(oneMinusT * Mathf.PI * 0.5f);
			float r2= Mathf.Sin(t * Mathf.PI * 0.5f);
			r.x = r1*p.x - r2*p.y;
			r.y = r1*p.y + r2*p.x;
			r.z = r1*p.z - r2*p.w;
			r.w = r1*p.w + r2*p.z;
		}

		return r;

	}

	public static Quaternion GetQuatSquad(float t, Quaternion q0, Quaternion q1, Quaternion a0, Quaternion a1)
	{
		// h = 2t(1-t) is 0 at both ends and 0.5 at t = 0.5. The result therefore starts at q0,
		// ends at q1 and bends most toward the a0–a1 curve midway.
		float h = 2*t*(1-t); 
		Quaternion slerp1 = Slerp(q0, q1, t);
		Quaternion slerp2 = Slerp(a0, a1, t);
		Quaternion output = Slerp(slerp1, slerp2, h);
		
		return output;
	}

	public static Quaternion GetSquadIntermediate(Quaternion q0,Quaternion q1,Quaternion q2)
	{
		// Computes q1·exp(-(log(q1⁻¹q0) + log(q1⁻¹q2))/4) as the inner control point for q1, for
		// use as a0 or a1 in GetQuatSquad. The conjugate stands in for the inverse, which holds
		// for unit quaternions.
		Quaternion q1Inv = q1.GetConjugate();
		Quaternion c1 = QuaternionExtension.GetLogarithm( q1Inv * q0 );
		Quaternion c2 = QuaternionExtension.GetLogarithm( q1Inv * q2 );
		Quaternion q1Exp = new Quaternion( -0.25f*(c1.x+c2.x), -0.25f*(c1.y+c2.y), -0.25f*(c1.z+c2.z), -0.25f*(c1.w+c2.w));
		
		q1Exp = q1Exp.GetExp();
		
		return q1 * q1Exp;
	}
	#endregion



	/// <summary>
	/// Scales velocity by (1 - f) raised to deltaTime·30. With f = 0.1 that is 0.9 per frame at 30
	/// fps. At 60 fps each frame gives about 0.949, and two frames multiply to the same 0.9.
	/// </summary>
	public static Vector3 ApplyTimeIndependentFriction(Vector3 _velocity, float _frictionPerSecond)
	{
		// scale the friction exponent with the elapsed time, normalized to 30 frames per second
		return (_velocity * Mathf.Pow(1.0f - _frictionPerSecond, Time.deltaTime * 30));
	}




	#region Utils
	public static void Swap<T>(ref T a, ref T b)
	{
		//temporary storage swap
		T temp;
		
		temp = a;
		a = b;
		b = temp;
	}

	#endregion
}
