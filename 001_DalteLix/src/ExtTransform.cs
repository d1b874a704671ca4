using UnityEngine;

public static class ExtTransform
{
    /// <summary>
    /// Like InverseTransformPoint but ignoring scale: only position and rotation are undone.
    /// </summary>
    public static Vector3 InverseTransformPointUnscaled(this Transform transform, Vector3 position)
    {
        return Quaternion.Inverse(transform.rotation) * (position - transform.position);
    }
}
