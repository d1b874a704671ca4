/*
 * Each fixed update, collects every registered T, turns each one into a position and a squared
 * reach, and runs a Burst job that flags those the finder faces or is horizontally near and can
 * reach. The job is scheduled through an overridable hook and completed at once. Its flags map
 * back by index to ProcessCandidate or ProcessInvalidCandidate. Subclasses supply only the squared
 * reach and can chain extra filter jobs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

public abstract class AbstractReachFinderStrategy<T> : FinderStrategy where T : class, IFindable, iTiniesFacebook
{
    private Func<int> facingDirection;

    /// <summary>
    /// Must return a squared distance, since the job compares it with a squared Euclidean distance.
    /// </summary>
    protected abstract float GetSquaredReachDistanceOf(T reachable);

    protected AbstractReachFinderStrategy(KappaFinder finder, Func<int> facingDirection) : base(finder)
    {
        this.facingDirection = facingDirection;
    }

    public sealed override void FixedUpdateStrategy(float fdt)
    {
        base.FixedUpdateStrategy(fdt);
        ExecuteJob();
    }

    private void ExecuteJob()
    {
        var candidates = GetCandidates();
        if (candidates == null)
        {
            return;
        }

        PreProcessCandidateList(candidates);
        if (candidates.Count == 0)
        {
            return;
        }
        
        var job = CreateJob(TransformToJobInput(candidates));
        var jobHandle = Schedule(job);
        // Completing at once keeps the whole search inside this fixed update, and output[i]
        // belongs to candidates[i].
        jobHandle.Complete();
        
        for(var i = job.output.Length - 1; i >= 0; i--)
        {
            var candidate = (IFindable) candidates[i];
            if (job.output[i] == false)
            {
                ProcessInvalidCandidate(candidate);
                continue;
            }
            
            ProcessCandidate(candidate);
        }

        // The job frees input itself through DeallocateOnJobCompletion, so only output is disposed
        // here.
        job.output.Dispose();
    }

    private ReadOnlyCollection<T> GetCandidates()
    {
        return TinyFacebook.getGroup<T>();
    }

    private NativeArray<Reachable> TransformToJobInput(IList<T> candidates)
    {
        var input = new NativeArray<Reachable>(candidates.Count, Allocator.TempJob);
        for (var i = 0; i < input.Length; i++)
        {
            input[i] = new Reachable(
                new Unity.Mathematics.float2(candidates[i].transform.position.x, candidates[i].transform.position.y),
                GetSquaredReachDistanceOf(candidates[i])
                );
        }

        return input;
    }
    
    private FindThoseWithinReachFinderJob CreateJob(NativeArray<Reachable> input)
    {
        var output = new NativeArray<bool>(input.Length, Allocator.TempJob);
        for (var i = 0; i < output.Length; i++)
        {
            // Every slot starts true so each chained job can AND in its own test; a candidate
            // passes only if every job accepts it.
            output[i] = true;
        }
        
        return new FindThoseWithinReachFinderJob
        {
            brain = new Brain(this.Position(), facingDirection()),
            input = input,
            output = output
        };
    }

    protected virtual JobHandle Schedule(FindThoseWithinReachFinderJob job)
    {
        return job.Schedule();
    }
    
}
