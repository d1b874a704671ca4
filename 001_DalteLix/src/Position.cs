/*
 * Finds ground points near a target by casting rays 6 units down, from 3 units above the target,
 * against the Ground and Platform layers. One method walks outward, alternating right and left at
 * fixed spacing, to collect several points. The other tries up to 10 random offsets and returns
 * the first hit.
 */
using System.Collections.Generic;
using UnityEngine;
public static class Position
{
    public static List<Vector2> FindNavigablePositionsNearBy(Transform target, int count, float xMaxDistance, float xMinDistanceFromTarget = 0,  float xMinDistanceBetweenPositions=3)
    {
        List<Vector2> positions = new List<Vector2>(count);
        float distance = xMinDistanceFromTarget;
        int i     = 0;

        // With min 0, spacing 3 and max 6, candidates are at +0, -0, +3, -3, +6, -6 until count
        // points are found; the target's own x is tested twice.
        while (positions.Count < count && distance <= xMaxDistance)
        {
            Vector2 pos = new Vector2(
                target.position.x + (i%2 == 0 ? distance : -distance),
                target.position.y + 3f
            );
            if (IsNavigable(pos, out pos))
                positions.Add(pos);

            // Distance grows only after the left probe, so each distance is tried on both sides.
            if (i % 2 == 1) distance += xMinDistanceBetweenPositions;
            i++;
        }
    
        return positions;
    }
    
    public static bool TryToFindNavigablePositionNearBy(Transform target, float xMaxDistance, out Vector2 result)
    {
        return TryToFindNavigablePositionNearBy(target, xMaxDistance, 0f, out result);
    }

    public static bool TryToFindNavigablePositionNearBy(Transform target, float xMaxDistance, float xMinDistanceFromTarget, out Vector2 result)
    {
        result = Vector2.zero;
        int numOfTryLeft = 10;

        while(numOfTryLeft > 0)
        {
            numOfTryLeft--;
            
            if (IsNavigable(new Vector2(GetRandomXPositionNearBy(target, xMaxDistance, xMinDistanceFromTarget), target.position.y + 3f), out result)) return true;
        }

        return false;
    }

    private static float GetRandomXPositionNearBy(Transform target, float xMaxDistance, float xMinDistanceFromTarget)
    {
        // With max 5 and min 2 the offset falls in -5..-2 or 2..5.
        var rangeToChoose = Random.Range(0, 2) == 0 ? new Vector2(-xMaxDistance, -xMinDistanceFromTarget) : new Vector2(xMinDistanceFromTarget, xMaxDistance);
        return target.position.x + Random.Range(rangeToChoose.x, rangeToChoose.y);
    }

    
    private const float checkDistance = 6f;
    private static bool IsNavigable(Vector2 position, out Vector2 groundedPosition)
    {
        groundedPosition = Vector2.zero;
        var hit = Physics2D.Raycast(position, Vector2.down, checkDistance, LayerMask.GetMask("Ground", "Platform"));
        // A fraction of zero means the ray started inside a collider, and that hit is not accepted
        // as ground.
        if (hit.fraction > 0f && hit.collider != null) // Check if it hit the ground
        {
            groundedPosition = hit.point;
            return true;
        }
        else return false;
    }
}
