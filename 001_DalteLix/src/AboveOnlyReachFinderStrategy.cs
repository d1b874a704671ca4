/*
 * Keeps only candidates above the finder within a fixed squared reach, by running an above-only
 * filter job before the usual reach job.
 */
using System;
using Unity.Jobs;

public class AboveOnlyReachFinderStrategy<T> : ReachFinderStrategy<T> where T : class, IFindable, iTiniesFacebook
{
    public AboveOnlyReachFinderStrategy(KappaFinder finder, Func<int> facingDirection, float reach)
        : base(finder,  facingDirection, reach)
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
        // The above job writes the same output array, so the reach job must wait on its handle.
        var reachHandle = job.Schedule(isAboveHandle);
        return reachHandle;
    }
}
