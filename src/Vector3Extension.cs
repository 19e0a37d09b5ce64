using UnityEngine;

public static class Vector3Extension
{
    /// <summary>
    /// Converts the current Vector3 into an Vector2 by ignoring the z-coordinate
    /// </summary>
    public static Vector2 ToVector2_XY(this Vector3 _v)
    {
        return new Vector2(_v.x, _v.y);
    }

    /// <summary>
    /// Converts the current Vector3 into an Vector2 by ignoring the y-coordinate
    /// </summary>
    public static Vector2 ToVector2_XZ(this Vector3 _v)
    {
        return new Vector2(_v.x, _v.z);
    }

    /// <summary>
    /// Converts the current Vector3 into an Vector2 by ignoring the x-coordinate
    /// </summary>
    public static Vector2 ToVector2_YZ(this Vector3 _v)
    {
        return new Vector2(_v.y, _v.z);
    }

    public static Vector3 ScaleComponentWise(this Vector3 _v, Vector3 _scale)
    {
        return new Vector3(_v.x * _scale.x, _v.y * _scale.y, _v.z * _scale.z);
    }

    public static Vector3 ScaleComponentWise(this Vector3 _v, float _scaleX, float _scaleY, float _scaleZ)
    {
        return new Vector3(_v.x * _scaleX, _v.y * _scaleY, _v.z * _scaleZ);
    }

    public static Vector3 DivComponentWise(this Vector3 _v, Vector3 _scale)
    {
        return new Vector3(_v.x / _scale.x, _v.y / _scale.y, _v.z / _scale.z);
    }

    public static Vector3 DivComponentWise(this Vector3 _v, float _scaleX, float _scaleY, float _scaleZ)
    {
        return new Vector3(_v.x / _scaleX, _v.y / _scaleY, _v.z / _scaleZ);
    }

    public static Vector3 RotateZ(this Vector3 v, float angleInRadiants)
    {
        float cosValue = Mathf.Cos(angleInRadiants);
        float sinValue = Mathf.Sin(angleInRadiants);
        return new Vector3(cosValue * v.x - sinValue * v.y, sinValue * v.x + cosValue * v.y, v.z);
    }


    public static bool IsInvalid(this Vector3 v)
    {
        return Mathfx.IsInvalid(v.x) || Mathfx.IsInvalid(v.y) || Mathfx.IsInvalid(v.z);
    }

    public static string Dump(this Vector3 _v)
    {
        return "(" + _v.x + ", " + _v.y + ", " + _v.z + ")";
    }
}
