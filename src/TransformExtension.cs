/*
 * Sets a Transform's local position, rotation or scale from plain floats. The Z-only setters copy
 * X and Y back, because a Vector3 property on a Transform can't be changed one field at a time.
 */
using UnityEngine;

public static class TransformExtension
{
    public static void SetLocalPosition(this Transform _transform, float _x, float _y, float _z)
    {
        _transform.localPosition = new Vector3(_x, _y, _z);
    }

    public static void SetLocalPositionZ(this Transform _transform, float _z)
    {
        _transform.localPosition = new Vector3(_transform.localPosition.x, _transform.localPosition.y, _z);
    }

    public static void SetLocalEulerAnglesZ(this Transform _transform, float _z)
    {
        _transform.localEulerAngles = new Vector3(_transform.localEulerAngles.x, _transform.localEulerAngles.y, _z);
    }

    public static void SetLocalScale(this Transform _transform, float _x, float _y, float _z)
    {
        _transform.localScale = new Vector3(_x, _y, _z);
    }
}
