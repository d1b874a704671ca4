/*
 * Moves this object's transform to a requested 2D point, clamped into the union of the registered
 * colliders. The point is tested with offset added. If any shape contains it, the point is used as
 * is. Otherwise the nearest closest-point across all shapes is used. With no shapes registered the
 * transform is not moved at all.
 */
using System.Collections.Generic;
using UnityEngine;

public class Collider2DConfiner : TiniesObject
{
    public Vector2 offset = Vector2.zero;

    [SerializeField]
    List<Collider2D> boundingShapes;

    protected override void build()
    {
        base.build();
        // Replaces any serialized list with an empty one, so shapes come only from addConfiner
        // calls.
        boundingShapes = new List<Collider2D>();
    }

    public void TryMoveToTargetLocation(Vector2 target)
    {
        if (boundingShapes.Count <= 0) return;

        // Compute is target is contained in any of the boundaries
        bool outOfBounds = true;
        foreach(var shape in boundingShapes)
        {
            if (shape.OverlapPoint(target + offset))
            {
                outOfBounds = false;
                break;
            }
        }

        if (outOfBounds)
        {
            Vector2 closestPoint = target;
            float closestDistance = Mathf.Infinity;

            // compute closest point in any of the boxes
            foreach (var shape in boundingShapes)
            {
                // ClosestPoint works in offset space, and subtracting offset brings the result
                // back to target space. With offset (0,1), a target at (5,5) is tested at (5,6).
                Vector2 closestPointInShape = shape.ClosestPoint(target + offset) - offset;
                float distanceToShape = Vector2.Distance(closestPointInShape, target);

                if (distanceToShape < closestDistance)
                {
                    closestDistance = distanceToShape;
                    closestPoint = closestPointInShape;
                }
            }

            target = closestPoint;
        }

        transform.position = target;
    }

    public void resetConfiners()
    {
        boundingShapes.Clear();
    }

    public void addConfiner(Collider2D newConfiner)
    {
        boundingShapes.Add(newConfiner);
    }
}
