/*
 * A findable with a bounding-box trigger area, usable only while materialized and while its
 * hierarchy is active.
 */
using fwp.industries.facebook;
using UnityEngine;

public abstract class OisterTriggerAreaFindable : OisterFindable, ITriggerArea
{
    public BoundingBoxBounds bbox;

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        bbox?.setUsable(true);
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        bbox?.setUsable(false);
    }

    BoundingBox ITriggerArea.getBbox()
    {
        return bbox;
    }

    bool ITriggerArea.inArea(BoundingBox other)
    {
        // Overlap is tested only when both this area and the other box are usable.
        return ((ITriggerArea)this).IsUsable() && other.isUsable() && bbox.overlaps(other);
    }

    bool ITriggerArea.IsUsable()
    {
        if (!isHierarchyActive())
        {
            return false;
        }
        // A missing bbox counts as unusable.
        return bbox?.isUsable() ?? false;
    }
}
