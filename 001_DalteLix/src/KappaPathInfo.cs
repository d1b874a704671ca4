/*
 * Records the brain's recent positions as a path. Every 0.2 s of update time it appends the
 * current position, unless that position is within 0.1 units of the last node. At most 50 nodes
 * are kept, and the oldest is dropped first. GetRealtimePath returns a read-only wrapper over the
 * live list, so later changes show through it.
 */
using System.Collections.Generic;
using UnityEngine;

public class KappaPathInfo : KappaInfoProvider
{
    private List<Vector2> path;
    private System.Collections.ObjectModel.ReadOnlyCollection<Vector2> readOnlyPath;

    private float recordCooldown;
    const float NODE_CREATION_COOLDOWN = 0.2f;
    const float MIN_SQR_DISTANCE_BETWEEN_TWO_RECORDS = 0.01f;
    const float MAX_NODE_COUNT = 50;

    public override void EarlyInit()
    {
        base.EarlyInit();
        path = new List<Vector2>();
        readOnlyPath = new System.Collections.ObjectModel.ReadOnlyCollection<Vector2>(path);
        recordCooldown = NODE_CREATION_COOLDOWN;
    }

    public override void dematerialize()
    {
        base.dematerialize();
        path.Clear();
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);

        recordCooldown -= dt;
        if (TimeToRecord())
        {
            RecordPosition();
            // The cooldown resets even when the record was skipped for being too close, so a
            // resting brain is rechecked every 0.2 s.
            recordCooldown = NODE_CREATION_COOLDOWN;
        }
    }

    bool TimeToRecord()
    {
        return recordCooldown <= 0;
    }

    void RecordPosition()
    {
        if (TooCloseFromPreviousNode())
        {
            return;
        }

        path.Add(brain.transform.position);
        if (path.Count > MAX_NODE_COUNT)
        {
            // Once the cap is passed, removing index 0 keeps the 50 newest positions in order.
            path.RemoveAt(0);
        }
    }

    bool TooCloseFromPreviousNode()
    {
        return path.Count > 0 && LastNodeSqrDistance() <= MIN_SQR_DISTANCE_BETWEEN_TWO_RECORDS;
    }

    float LastNodeSqrDistance()
    {
        // This squared distance is compared with 0.01, which equals a plain distance of 0.1 units.
        return (brain.position - path[path.Count - 1]).sqrMagnitude;
    }

    public System.Collections.ObjectModel.ReadOnlyCollection<Vector2> GetRealtimePath()
    {
        return readOnlyPath;
    }
}
