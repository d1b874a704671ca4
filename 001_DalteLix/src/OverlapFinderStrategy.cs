/*
 * A finder strategy driven by trigger callbacks. It registers with the brain's trigger checker for
 * type T and keeps a duplicate-free candidate list through TriggerEnter and TriggerExit. It passes
 * that list to the base iteration each fixed update. Exits and disposal report candidates as
 * invalid so the finder can release them.
 */
using System.Collections.Generic;

public class OverlapFinderStrategy<T> : FinderStrategy, ITriggerReactor where T : IFindable, ITriggerArea
{
    private BoundingBoxBounds bbox;
    private List<IFindable> candidates;
    private BrainBase brain;
    
    public OverlapFinderStrategy(KappaFinder finder, BoundingBoxBounds bbox) : base(finder)
    {
        this.bbox = bbox;
        candidates = new List<IFindable>();
        brain = finder.brain;
    }

    public override void Init() {
        base.Init();
        // With no brain, registration is skipped, and Dispose skips unregistering the same way.
        brain?.TriggersChecker.listen(this, typeof(T), true);
    }

    public override void Dispose()
    {
        base.Dispose();
        brain?.TriggersChecker.unlisten(this, typeof(T));

        foreach (var candidate in candidates)
        {
            // Every remaining candidate is reported invalid before the list is cleared, so nothing
            // stays marked as found after disposal.
            ProcessInvalidCandidate(candidate);
        }
        
        candidates.Clear();
    }
    
    #region ITriggerReactor Implementation
    public BoundingBox getBbox()
    {
        return bbox;
    }

    public bool inArea(BoundingBox other)
    {
        // An unusable box never reports overlap, whatever the other box is.
        return IsUsable() && bbox.overlaps(other);
    }

    public bool IsUsable()
    {
        return bbox.isUsable();
    }

    public void TriggerEnter(ITriggerArea trigger)
    {
        var candidate = (IFindable) trigger;
        
        // Repeated enter callbacks for the same object are ignored, which keeps one entry per
        // candidate.
        if (candidates.Contains(candidate)) 
        {
            return;
        }
        
        candidates.Add(candidate);
    }

    public void TriggerExit(ITriggerArea trigger)
    {
        var candidate = (IFindable) trigger;
        if (!candidates.Contains(candidate))
        {
            return;
        }
        
        candidates.Remove(candidate);
        // Reported invalid only when it was actually tracked, so an exit without a matching enter
        // changes nothing.
        ProcessInvalidCandidate(candidate);
    }
    #endregion

    public override void FixedUpdateStrategy(float fdt)
    {
        base.FixedUpdateStrategy(fdt);
        IterateOverCandidates(candidates);
    }
    
}
