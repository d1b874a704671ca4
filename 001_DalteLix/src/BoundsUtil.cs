/*
 * Static helpers that turn an IBoundsOwner's relative bounds into world bounds, then draw them as
 * a gizmo or test two owners for overlap.
 */
using UnityEngine;

public static class BoundsUtil
{
    public static Bounds GetAbsoluteBounds(IBoundsOwner boundsOwner)
    {
        Bounds bounds = boundsOwner.GetRelativeBounds();
        // Only the transform's position is applied; its rotation and scale leave the bounds
        // unchanged.
        bounds.center += boundsOwner.GetTransform().position;
        return bounds;
    }

    public static void DrawGizSelec(IBoundsOwner boundsOwner)
    {
        Bounds bounds = GetAbsoluteBounds(boundsOwner);

        Color color = Color.magenta;

        // Bounds with a zero x or y extent are not drawn.
        if (bounds.extents.x > 0 && bounds.extents.y > 0)
        {
            Gizmos.color = color;
            Gizmos.DrawWireCube(bounds.center, bounds.extents * 2);
        }
    }

    public static bool Intersect(IBoundsOwner boundsOwner1, IBoundsOwner boundsOwner2)
    {
        Bounds boundsA = GetAbsoluteBounds(boundsOwner1);
        Bounds boundsB = GetAbsoluteBounds(boundsOwner2);
        return boundsA.Intersects(boundsB);
    }
}
