/*
 * A reach strategy that reads each candidate's own squared reach distance at every update, so
 * reach can differ per object.
 */
using System;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

public class ReachableFinderStrategy<T> : AbstractReachFinderStrategy<T> 
    where T : class, IFindable, IOisterReachable, iTiniesFacebook
{
    public ReachableFinderStrategy(KappaFinder finder, Func<int> facingDirection) 
        : base(finder, facingDirection) {}

    protected override float GetSquaredReachDistanceOf(T reachable)
    {
        return reachable.squaredReachDistance;
    }
}
