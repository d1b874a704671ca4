/*
 * Generic trigger-zone base built around a bounding box. While materialized, it listens to the
 * checker for areas of type T and keeps a list of those that entered and passed CanActOn. On each
 * fixed update it calls ActOn on every target, going backwards so that subclasses may Forget the
 * current target during the loop. Entering and leaving call the OnTargetAdded and OnTargetRemoved
 * hooks. Dematerializing forgets every target, so subclasses release their per-target state
 * through OnTargetRemoved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class OisterActor<T> : OisterBase, ITriggerReactor, ITriggerArea where T : class, ITriggerArea
{

    [SerializeField]
    BoundingBox _bbox;

    List<T> targets = new List<T>();
    

    protected BoundingBox Bbox { get { return _bbox; } }

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);

        // missing bbox case
        if (_bbox == null)
        {
            // When no box is serialized, it takes the first BoundingBox found among the children
            // and marks the instance dirty so the assignment is kept.
            _bbox = GetComponentInChildren<BoundingBox>();
            setDirty();
        }
    }

    protected override void build()
    {
        base.build();
    }

    protected void clearTargets()
    {
        targets.Clear();
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        // Listening is filtered by typeof(T), so only areas of that type reach TriggerEnter and
        // TriggerExit.
        fetchChecker()?.listen(this, typeof(T));
        SetBboxUsable(true);
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        SetBboxUsable(false);
        // Unlistening is guarded by hasChecker, while listening relies on a null-conditional call.
        if (hasChecker())
            fetchChecker().unlisten(this, typeof(T));
        // Iterates backwards because Forget removes from the list. Each removal fires
        // OnTargetRemoved.
        for (var i = targets.Count - 1; i >= 0; i--)
            Forget(targets[i]);
    }

    public BoundingBox getBbox()
    {
        return Bbox;
    }

    bool ITriggerArea.inArea(BoundingBox bbox)
    {
        // Overlap is tested only while this box is usable, so a disabled box never reports a brain
        // inside.
        return ((ITriggerArea)this).IsUsable() && Bbox.overlaps(bbox);
    }

    bool ITriggerArea.IsUsable()
    {
        return Bbox?.isUsable() ?? false;
    }

    protected void SetBboxUsable(bool flag)
    {
        Bbox?.setUsable(flag);
    }


    void ITriggerReactor.TriggerEnter(ITriggerArea area)
    {
        T target = area as T;
        // A target already in the list is ignored, so OnTargetAdded fires once per target until it
        // is forgotten.
        if (!CanActOn(target) || targets.Contains(target))
            return;
        targets.Add(target);
        OnTargetAdded(target);
    }

    protected virtual void OnTargetAdded(T target)
    {
    }

    void ITriggerReactor.TriggerExit(ITriggerArea area)
    {
        Forget(area as T);
    }

    protected void Forget(T target)
    {
        // Forgetting a target that is not tracked, such as on a second exit, does nothing, so
        // OnTargetRemoved runs at most once per add.
        if (!targets.Contains(target))
            return;
        targets.Remove(target);
        OnTargetRemoved(target);
    }

    protected virtual void OnTargetRemoved(T target)
    {
    }

    protected bool Contains(Predicate<T> match)
    {
        return targets.Exists(match);
    }

    protected override void updatefixed()
    {
        base.updatefixed();
        // Reverse order lets ActOn call Forget on the current target without shifting the targets
        // not yet visited.
        for (var i = targets.Count-1; i >= 0; i--)
            ActOn(targets[i]);
    }
    protected override void evalSanityCheck()
    {
        base.evalSanityCheck();
        // Records in the sanity report whether the bounding box is present.
        sanityAppendState("missing:bbox", _bbox != null);
    }

    protected abstract bool CanActOn(T target);
    protected abstract void ActOn(T target);
}
