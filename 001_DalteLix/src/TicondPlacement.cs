/*
 * UI-layer condition on team members whose bounding boxes overlap this box. It is met when the
 * overlap count passes the quantity comparator and, if a job is set, at least one overlapping
 * member has that job. The UI anchors on the box's position.
 */
#pragma warning disable CS0618 // Type or member is obsolete

using System;
using UnityEngine;
using DalteLix.Singleton;

[Serializable]
public class TicondPlacement : TicondUiLayer {
    [TinyStringPicker(TinyStringPicker.RequestType.TinyPowers)]
    public string job;
    public NumberComparator quantity;

    public BoundingBoxBounds bbox;

    private int _lastCount = 0;
    protected override bool Satisfied() {
        //search in innies overlaping
        bool hasJob = false;
        int count = 0;

        var innies = Singleton<TinyTeam>.instance;
        foreach (var innie in innies)
        {
            if ( bbox.overlaps( innie.bbox ) ) {
                // An empty job turns the filter off; overlapping members are counted whether or
                // not they match.
                if (job.Length > 0 && innie.signature.isJob(job)) {
                    hasJob = true;
                }
                count++;
            }
        }

        // Kept so that ToString shows the count from the last check.
        _lastCount = count;

        // filter
        if (job.Length > 0 && !hasJob)
        {
            return false;
        }

        // last operation
        if (!quantity.Compare(count))
        {
            return false;
        }
        
        return true;
    }

    public override Vector2 getUiAlignPosition()
    {
        return bbox.transform.position;
    }

    public override string ToString()
    {
        return base.ToString() + " x" + _lastCount;
    }
}
