/*
 * Classifies vertical motion by comparing the brain's height with the average of its last 30
 * fixed-update positions. More than one unit above the average means going up, and more than one
 * unit below means going down. GoingUp and GoingDown read the average computed on the latest fixed
 * update.
 */
using System.Collections.Generic;
using UnityEngine;

public class KappaTrajectoryInfo : KappaInfoProvider
{
    Queue<Vector2> positionsOverTime;
    Vector2 averagePos;

    const float MAX_POS_TO_TRACK = 30f;
    const float THRESHOLD = 1f;

    public override void EarlyInit()
    {
        base.EarlyInit();
        positionsOverTime = new Queue<Vector2>();
    }

    public override void dematerialize()
    {
        base.dematerialize();
        positionsOverTime.Clear();
    }

    public bool GoingUp()
    {
        return brain.position.y - averagePos.y > THRESHOLD;
    }

    public bool GoingDown()
    {
        return brain.position.y - averagePos.y < -THRESHOLD;
    }

    public override void updateFixedKappa(float fdt)
    {
        base.updateFixedKappa(fdt);
        positionsOverTime.Enqueue(brain.position);

        // The queue never exceeds 30 entries, so the average covers the most recent 30 fixed
        // steps.
        if (positionsOverTime.Count > MAX_POS_TO_TRACK)
        {
            positionsOverTime.Dequeue();
        }

        averagePos = ComputeAveragePosition();
    }

    Vector2 ComputeAveragePosition()
    {
        var sum = Vector2.zero;
        foreach (var pos in positionsOverTime)
        {
            sum += pos;
        }

        // Called only right after an enqueue, so the count is at least 1 and the division is safe.
        return sum / positionsOverTime.Count;
    }
}
