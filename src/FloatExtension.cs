/*
 * Angle helpers on float: turning radians into a unit direction vector and wrapping an angle into
 * [0, 2π).
 */
using System;
using UnityEngine;

public static class FloatExtension
{
    /// <summary>
    /// Convert a angle in radians to a normalized vector
    /// </summary>
    public static Vector2 AngleToVector(this float angleInRadiants)
    {
        Vector2 angleToVector = new Vector2(Mathf.Cos(angleInRadiants),Mathf.Sin(angleInRadiants));
        return angleToVector;
    }

    /// <summary>
    /// simple function to keep the angle between 0 and 2PI 
    /// </summary>
    public static float clampToZeroToTwoPi(this float _angle)
    {
        // C#'s % keeps the sign of the dividend, so negatives need 2π added: -π/2 stays -π/2 after
        // %, then becomes 3π/2; 5π becomes π.
        _angle %= MathUtils.TWO_PI;
        if (_angle < 0)
        {
            _angle += MathUtils.TWO_PI;
        }
        return _angle;
    }
   
}
