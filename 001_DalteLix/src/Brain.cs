/*
 * An immutable snapshot of position and facing for Burst jobs, plus the geometric tests the finder
 * jobs use to filter candidates.
 */
using UnityEngine;

public readonly struct Brain
{
    public Brain(Unity.Mathematics.float2 position, int facingDirection)
    {
        this.position = position;
        this.facingDirection = facingDirection;
    }

    public Unity.Mathematics.float2 position { get; }
    public int facingDirection { get; }

}

public static class BrainExtensions
{
    public static bool IsFacingOrIsHorizontallyNear(this Brain brain, Unity.Mathematics.float2 targetPos)
    {
        return IsFacing(brain, targetPos) || IsHorizontallyNear(brain, targetPos);
    }

    public static bool IsFacing(this Brain brain, Unity.Mathematics.float2 targetPos)
    {
        var xDiff = targetPos.x - brain.position.x;
        // A target at the same x counts as being to the right, so only a brain facing 1 accepts
        // it.
        int direction = xDiff >= 0 ? 1 : -1;
        return direction == brain.facingDirection;
    }

    public static bool IsHorizontallyNear(this Brain brain, Unity.Mathematics.float2 targetPos)
    {   
        // This is compared with the absolute x distance, not its square: a target 1.5 units away
        // passes and one 2.5 units away fails.
        const float SQUARED_SAFE_ZONE = 2f;
        var xDiff = targetPos.x - brain.position.x;
        if (xDiff < 0) xDiff *= -1;
        return xDiff <= SQUARED_SAFE_ZONE;
    }

    public static bool CanReach(this Brain brain, Reachable reachable)
    {
        var xDiff = brain.position.x - reachable.position.x;
        var yDiff = brain.position.y - reachable.position.y;
        // An offset of (3,4) gives 25, so the target is reachable only when squaredReachDistance
        // is at least 25.
        return xDiff * xDiff + yDiff * yDiff <= reachable.squaredReachDistance;
    }

    public static bool IsUnder(this Brain brain, Unity.Mathematics.float2 targetPos)
    {
        // The target must be strictly higher: one at the same height is not above.
        return targetPos.y - brain.position.y > 0f;
    }
    
}

public readonly struct Reachable
{
    public Reachable(Unity.Mathematics.float2 position, float squaredReachDistance)
    {
        this.position = position;
        this.squaredReachDistance = squaredReachDistance;
    }

    public Unity.Mathematics.float2 position { get; }
    public float squaredReachDistance { get; }
}
