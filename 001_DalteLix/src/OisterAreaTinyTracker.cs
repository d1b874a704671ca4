/*
 * Tracks BrainCritterTiny brains whose bounds overlap this object's bounding box. It listens to
 * the trigger checker while materialized and stops listening on dematerialize. Enter and exit are
 * forwarded to the base list bookkeeping.
 */
using fwp.industries.facebook;
using UnityEngine;

public class OisterAreaTinyTracker : OisterAreaTracker, ITriggerReactor, ITriggerArea, iTiniesFacebook, IFacebook
{
    [SerializeField] private BoundingBoxBounds bbox;

    public BoundingBox getBbox()
    {
        return bbox;
    }

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);
        if (bbox == null) //  cest pour essayer de trouver
        {
            if (bbox == null)
            {
                // Searched only while the field is empty; the object is marked dirty even if no
                // box is found.
                bbox = GetComponentInChildren<BoundingBoxBounds>();
            }

            setDirty();
        }
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        fetchChecker()?.listen(this, typeof(BrainCritterTiny));
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        if (hasChecker())
        {
            fetchChecker().unlisten(this, typeof(BrainCritterTiny));
        }
    }

    bool ITriggerArea.inArea(BoundingBox bbox)
    {
        // Overlap is only tested once this box reports itself usable.
        return ((ITriggerArea)this).IsUsable() && this.bbox.overlaps(bbox);
    }

    bool ITriggerArea.IsUsable()
    {
        return bbox.isUsable();
    }

    void ITriggerReactor.TriggerEnter(ITriggerArea area)
    {
        // The cast relies on the checker reporting only the BrainCritterTiny type registered in
        // reactMaterialize.
        OnTinyEnter((BrainCritterTiny)area);
    }

    void ITriggerReactor.TriggerExit(ITriggerArea area)
    {
        OnTinyExit((BrainCritterTiny)area);
    }
}
