/*
 * Places a Vector2 into a Vector3 on a chosen plane, filling the remaining axis with zero, and
 * provides small 2D helpers for component-wise scaling, rotation, angle, projection and
 * perpendiculars.
 */
using UnityEngine;

public static class Vector2Extension
{
    public static Vector3 ToVector3_XY(this Vector2 _v)
    {
        return new Vector3(_v.x, _v.y, 0f);
    }
    public static Vector3 ToVector3_XZ(this Vector2 _v)
    {
        return new Vector3(_v.x, 0f, _v.y);
    }
    public static Vector3 ToVector3_YZ(this Vector2 _v)
    {
        return new Vector3(0f, _v.x, _v.y);
    }
    // Multiplies two vectors component-wise.
    public static Vector2 ScaleComponentWise(this Vector2 _v, Vector2 _scale)
    {
        return new Vector2( _v.x * _scale.x, _v.y * _scale.y );
    }
    /// <summary>
	/// Multiplies two vectors component-wise.
	/// </summary>
	public static Vector2 ScaleComponentWise(this Vector2 _v, float _scaleX, float _scaleY)
    {
        return new Vector2(_v.x * _scaleX, _v.y * _scaleY);
    }
    public static Vector2 Rotate(this Vector2 v, float angleInRadiants)
    {
        float cos = Mathf.Cos(angleInRadiants);
        float sin = Mathf.Sin(angleInRadiants);
    
        // Counterclockwise rotation by the standard 2D matrix; (1, 0) rotated by π/2 gives about
        // (0, 1).
        return new Vector2(cos * v.x - sin * v.y, sin * v.x + cos * v.y);
    }

    public static float ToAngle(this Vector2 _vec)
    {
        // Returns radians in the range -π to π measured from +x; (0, 1) gives π/2.
        return Mathf.Atan2(_vec.y, _vec.x);
    }

    public static Vector2 Vector2Project(this Vector2 v, Vector2 onNormal)
    {
        // Divides by the squared length, so onNormal need not be unit length: (3, 4) onto (2, 0)
        // gives dot 6 over 4, times (2, 0), which is (3, 0). A zero onNormal gives NaN components.
        return onNormal * ( Vector2.Dot(v, onNormal) / onNormal.sqrMagnitude );
    }

    public static Vector2 Perpendicular(this Vector2 v)
    {
        // Rotates 90 degrees counterclockwise: (1, 0) gives (0, 1).
        return new Vector2(-v.y, v.x);
    }
}
