/*
 * The interactable counterpart of the findable trigger area. The box is enabled on materialize and
 * disabled on dematerialize. inArea tests overlap only when both boxes are usable and this
 * object's hierarchy is active.
 */
using fwp.industries.facebook;
using UnityEngine;

public abstract class OisterTriggerAreaInteractable : OisterInteractable, ITriggerArea
{
    [SerializeField]
    BoundingBoxBounds bbox;

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);
        // With no box assigned, validation takes the first BoundingBoxBounds found among the
        // children.
        if (bbox == null)
        {
            bbox = GetComponentInChildren<BoundingBoxBounds>();
        }
    }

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
        return ((ITriggerArea)this).IsUsable() && other.isUsable() && bbox.overlaps(other);
    }

    bool ITriggerArea.IsUsable()
    {
        if (!isHierarchyActive())
        {
            return false;
        }
        return bbox?.isUsable() ?? false;
    }
}
