/*
 * Collects the scene's water-surface colliders and airflow areas, so that a buildable's bounding
 * box can be tested against them. build publishes the component as the static instance.
 * validateInstance gathers both arrays on a forced validation or while waters is still null. A
 * private check returns true on the first water or airflow that overlaps the buildable.
 */
using System.Collections.Generic;
using DalteLix.Collections;
using UnityEngine;

public class TiniesConstructOisterCollisions : TiniesAtom
{
    public static TiniesConstructOisterCollisions   instance;

    public OisterAirflow[] airflows;
    public PolygonCollider2D[] waters;

    protected override void build()
    {
        base.build();
        // Each build overwrites the static field, so the field points at the most recently built
        // component.
        instance = this;
    }

    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        // An empty array is not null, so after the first fetch the arrays are gathered again only
        // on a forced validation.
        if (force || waters == null)
        {
            fetch();
        }
    }

    private void fetch()
    {
        // Inactive objects are included and the results are sorted by instance ID. A pond whose
        // surface has no polygon collider adds nothing.
        var ponds = GameObject.FindObjectsByType<ZopoPluid>(FindObjectsInactive.Include, FindObjectsSortMode.InstanceID);
        List<PolygonCollider2D> values = new List<PolygonCollider2D>();
        foreach (var pond in ponds)
        {
            var pCollider = pond.surface.polygonCollider2D;
            if (pCollider == null) continue;
            values.Add(pCollider);
        }
        waters = values.ToArray();
        airflows = GameObject.FindObjectsByType<OisterAirflow>(FindObjectsInactive.Include, FindObjectsSortMode.InstanceID);
    }

    private bool checkCollisionWater(OisterBuildable buildable)
    {
        if (waters != null)
        {
            foreach (PolygonCollider2D water in waters)
            {
                // Destroyed collider entries compare equal to null in Unity and are skipped.
                if (water == null)
                    continue;
                Bounds b = water.bounds;

                // The buildable's box is tested against each water's world bounds in that water's
                // transform. The first overlap ends the scan with true.
                if (buildable.getBbox().overlaps(water.transform, b))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool checkCollisionAirflow(OisterBuildable buildable)
    {
        // The first overlapping airflow returns true. An empty airflow array gives false.
        foreach (OisterAirflow af in airflows)
        {
            if (af.getBbox().overlaps(buildable.getBbox()))
            {
                return true;
            }
        }
        return false;
    }

    public bool checkCollision(OisterBuildable buildable)
    {
        return false;
    }
}
