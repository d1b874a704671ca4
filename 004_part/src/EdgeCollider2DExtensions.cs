/*
 * Point-in-shape test for an edge collider, by the parity of crossings between a probe segment and
 * the collider's world-space edges.
 */
using System;
using DalteLix.Newton;
using UnityEngine;

public static class EdgeCollider2DExtensions
{
    public static bool Contains(this EdgeCollider2D collider, Vector2 point)
    {
        if (!collider.bounds.Contains(point)) return false;
        
        // The probe starts one unit left of and 0.3 above the bounds' lower-left corner, outside
        // the shape, and ends at the point.
        var detectLine = 
            (
                (Vector2)collider.bounds.min + 
                Vector2.left + 
                Vector2.up * 0.3f 
            , point);

        var counter = 0;
        // Only consecutive point pairs are tested, so the last point must repeat the first for the
        // outline to be closed; an odd crossing count means inside.
        for (var i = 0; i < collider.points.Length - 1; i++)
        {
            var worldMatrix = collider.transform.localToWorldMatrix;
            var edgeLine = 
                (
                    (Vector3) worldMatrix.MultiplyPoint(collider.points[i]), 
                    (Vector3) worldMatrix.MultiplyPoint(collider.points[i + 1])
                );
            if (ExtendedMath.AreSegmentsIntersect(detectLine, edgeLine)) 
                ++counter;
        }
        
        return counter % 2 == 1;
    }
}
