/*
 * Tracks, in arrival order, the findables its strategy reports as valid, and treats the first as
 * the current target. onFound fires when a head appears, and onUnfound fires when the head is
 * removed. The strategy is created on Init, started and stopped with materialize and
 * dematerialize, and ticked on each fixed update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class KappaFinder : KappaEventPublisher
{
    private FinderStrategy strategy;
    private List<IFindable> findables;

    protected abstract FinderStrategy CreateStrategy();

    public event Action<IFindable> onFound;
    public event Action<IFindable> onUnfound;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        findables = new List<IFindable>();
        strategy = CreateStrategy();
    }

    public override void materialize()
    {
        base.materialize();
        strategy.Init();
    }

    public override void dematerialize()
    {
        base.dematerialize();
        strategy.Dispose();

        // Removing from the end releases everything: with [A,B,C], dropping C and then B each
        // re-announce A, and dropping A raises onUnfound(A).
        for (int i = findables.Count - 1; i >= 0; i--)
        {
            ProcessInvalidCandidate(findables[i]);
        }
    }
    
    public override void updateFixedKappa(float fixedDeltaTime)
    {
        base.updateFixedKappa(fixedDeltaTime);
        strategy.FixedUpdateStrategy(fixedDeltaTime);
    }

    public void PreProcessCandidateList(IReadOnlyList<IFindable> candidates)
    {
        for (int i = findables.Count - 1; i >= 0; i--)
        {
            var findable = findables[i];
            if (!this.Contains(candidates, findable))
            {
                ProcessInvalidCandidate(findable);
            }
        }
    }
    
    bool Contains<T>(IReadOnlyList<T> list, T candidate) where T : class
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Compares by reference, because of the class constraint.
            if (list[i] == candidate)
                return true;
        }

        return false;
    }

    public void ProcessValidCandidate(IFindable findable)
    {
        if (findables.Contains(findable))
        {
            return;
        }
        findables.Add(findable);
        // Only a newly added first entry is announced; later entries wait until they become the
        // head.
        if (findables.Count == 1)
        {
            OnFound(findable);
        }
    }

    public void ProcessInvalidCandidate(IFindable findable)
    {
        if (!findables.Contains(findable)) 
            return;
        int index = findables.IndexOf(findable);
        findables.Remove(findable);

        if (index == 0)
        {
            OnUnfound(findable);
        }

        if (findables.Count > 0)
        {
            // Runs even when the removed entry was not the head, so [A,B] losing B re-announces A.
            OnFound(findables[0]);
        }
    }

    void OnFound(IFindable findable)
    {
        onFound?.Invoke(findable);
    }

    void OnUnfound(IFindable findable)
    {
        onUnfound?.Invoke(findable);
    }
}
