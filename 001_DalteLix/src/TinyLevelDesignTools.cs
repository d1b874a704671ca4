/*
 * Finds the ground under a transform by casting an unbounded 2D ray straight down against the
 * given mask, and draws the result as a debug line.
 */
using UnityEngine;

public static class TinyLevelDesignTools
{
    public static Vector3 getGroundPosition(Transform origin, LayerMask groundMask)
    {
        Vector3 ground;
        RaycastHit2D ray = Physics2D.Raycast(origin.position, Vector3.down, float.PositiveInfinity, groundMask);
        // A hit draws a green line to the hit point. A miss returns Vector3.zero and draws a red
        // 1000-unit line. Both lines last 2 seconds.
        if (ray.collider!=null)
        {
            ground = ray.point;
            Debug.DrawLine(origin.position, ground, Color.green, 2f);
        }
        else
        {
            ground = Vector3.zero;
            Debug.DrawLine(origin.position, origin.position+(Vector3.down* 1000f), Color.red, 2f);
        }
        return ground;
    }
}
