/*
 * Extension methods on Transform that set a uniform local scale and read or replace one
 * world-position axis, leaving the other axes unchanged.
 */
using UnityEngine;

/// <summary>
/// Shorthands for setting one component of a transform.
/// </summary>
public static class TransformExtensions
{
    public static void SetUniformScale(this Transform transform, float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }

    public static float GetPositionY(this Transform transform)
    {
        return transform.position.y;
    }

    public static void SetPositionY(this Transform transform, float y)
    {
        // Vector3 is a struct returned by value, so the whole position is assigned anew rather
        // than one field of it.
        transform.position = new Vector3(transform.position.x, y, transform.position.z);
    }

    public static void SetPositionX(this Transform transform, float x)
    {
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }
}
