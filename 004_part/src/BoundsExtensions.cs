/*
 * Extension helpers on Unity's Bounds that work in the x–y plane: a circle overlap test, a
 * backward scan for a point lying outside, and mirroring the extents about the origin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class BoundsExtensions
{
    public static bool IntersectCircle(this Bounds bounds, Vector2 center, float radius)
    {
        var xDistance = Mathf.Abs(bounds.center.x - center.x);
        var yDistance = Mathf.Abs(bounds.center.y - center.y);
        
        // A circle centre beyond the box grown by the radius on either axis cannot touch the box.
        if (xDistance > (bounds.size.x * 0.5f + radius) 
            || yDistance > (bounds.size.y * 0.5f + radius)) { return false; }

        // A centre within the box's span on one axis, and within reach on the other after the
        // check above, means the circle crosses a side.
        if (xDistance <= bounds.size.x * 0.5f 
            || yDistance <= bounds.size.y * 0.5f) { return true; }

        // Otherwise only a corner can touch, so the squared distance to the nearest corner is
        // compared with the radius squared. Example: a 2x2 box at the origin, centre (2,2) and
        // radius 1.5 give 1+1=2, which is at most 2.25, so true.
        var cornerDistance_Sq = Mathf.Pow(xDistance - bounds.size.x * 0.5f, 2.0f) +
            Mathf.Pow(yDistance - bounds.size.y * 0.5f, 2.0f);
        
        return cornerDistance_Sq <= Mathf.Pow(radius, 2f);
    }

    public static bool TryGetFirstItemOutside(this Bounds bounds, IReadOnlyList<Vector2> list, out Vector2 result)
    {
        result = Vector2.zero;
        
        // The scan runs from the end, so the result is the last listed point outside; result stays
        // Vector2.zero when there is none.
        for (var i = list.Count - 1; i >= 0; --i)
        {
            // Each Vector2 becomes a Vector3 with z 0, so the bounds must span z 0 for any point
            // to count as inside.
            if (bounds.Contains(list[i])) { continue; }
            
            result = list[i];
            return true;
        }

        return false;
    }

    /// <summary>
    /// Result is symmetric about the origin on x and y, keeping the larger absolute extent per
    /// axis. Example: x from 1 to 3 becomes -3 to 3.
    /// </summary>
    public static Bounds CenterAroundOrigin(this Bounds bounds)
    {
        // bounds is a struct copy, so the caller's value is unchanged; each assigned corner gets z
        // 0 from the Vector2.
        if (Mathf.Abs(bounds.min.x) > Mathf.Abs(bounds.max.x))
            bounds.max = new Vector2(bounds.min.x * -1, bounds.max.y);
        else
            bounds.min = new Vector2(bounds.max.x * -1, bounds.min.y);
        
        if (Mathf.Abs(bounds.min.y) > Mathf.Abs(bounds.max.y))
            bounds.max = new Vector2(bounds.max.x, bounds.min.y * -1);
        else
            bounds.min = new Vector2(bounds.min.x, bounds.max.y * -1);

        return bounds;
    }
}
