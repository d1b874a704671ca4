/*
 * Pluggable search logic for a KappaFinder. Subclasses feed candidate lists to
 * IterateOverCandidates, which first lets the finder drop tracked entries that are absent from the
 * list. It then sorts each candidate into valid or invalid and forwards it back to the finder.
 * Init, Dispose and FixedUpdateStrategy are lifecycle hooks that the finder calls.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public abstract class FinderStrategy
{
    private KappaFinder finder;
    protected FinderStrategy(KappaFinder finder)
    {
        this.finder = finder;
    }

    public virtual void Init()
    {
    }

    public virtual void Dispose()
    {
    }

    public virtual void FixedUpdateStrategy(float fdt)
    {

    }

    protected Vector2 Position()
    {
        return finder.brain.position;
    }

    protected CancellationToken GetDestroyCancellationToken()
    {
        return finder.destroyCancellationToken;
    }

    protected void IterateOverCandidates(IReadOnlyList<IFindable> candidates)
    {
        // A null list skips everything, including the pruning. An empty list still prunes, so
        // every tracked findable is released before returning.
        if (candidates == null)
            return;

        PreProcessCandidateList(candidates);

        if (candidates.Count == 0)
            return;
        
        for (int i = 0; i < candidates.Count; i++)
        {
            ProcessCandidate(candidates[i]);
        }
    }

    protected void ProcessCandidate(IFindable candidate)
    {
        if (IsValid(candidate))
        {
            ProcessValidCandidate(candidate);
        }
        else
        {
            ProcessInvalidCandidate(candidate);
        }
    }
    
    protected virtual bool IsValid(IFindable findable)
    {
        // By default a candidate is valid when it is findable and satisfied by the finder's brain.
        return findable.IsFindable() && findable.IsSatisfiedBy(finder.brain);
    }

    protected void PreProcessCandidateList(IReadOnlyList<IFindable> candidates)
    {
        finder.PreProcessCandidateList(candidates);
    }

    protected void ProcessValidCandidate(IFindable findable)
    {
        finder.ProcessValidCandidate(findable);
    }

    protected void ProcessInvalidCandidate(IFindable findable)
    {
        finder.ProcessInvalidCandidate(findable);
    }

}
