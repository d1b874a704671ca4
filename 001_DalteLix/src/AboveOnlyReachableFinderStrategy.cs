/*
 * Works like the fixed-reach above-only strategy, but each candidate carries its own reach
 * distance.
 */
using System;
using Unity.Jobs;

public class AboveOnlyReachableFinderStrategy<T> : ReachableFinderStrategy<T> where T : class, IFindable, IOisterReachable, iTiniesFacebook
{
    public AboveOnlyReachableFinderStrategy(KappaFinder finder, Func<int> facingDirection) : base(finder, facingDirection)
    {
    }

    protected override Unity.Jobs.JobHandle Schedule(FindThoseWithinReachFinderJob job)
    {
        var isAboveJob = new FindThoseAboveFinderJob()
        {
            brain = job.brain,
            input = job.input,
            output = job.output
        };
        var isAboveHandle = isAboveJob.Schedule();
        // Because the reach job depends on the above job, it ANDs its result into flags that the
        // height test has already set.
        var reachHandle = job.Schedule(isAboveHandle);
        return reachHandle;
    }
}
