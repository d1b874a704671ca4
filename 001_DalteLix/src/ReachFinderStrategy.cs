/*
 * A reach strategy in which every candidate shares one squared reach distance, fixed at
 * construction.
 */
using System;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

public class ReachFinderStrategy<T> : AbstractReachFinderStrategy<T>
    where T : class, IFindable, iTiniesFacebook
{
    private float squaredReach;

    public ReachFinderStrategy(KappaFinder finder, Func<int> facingDirection, float squaredReach)
        : base(finder, facingDirection)
    {
        // Stored as given, so callers pass a squared value, for example 9 for a reach of 3 units.
        this.squaredReach = squaredReach;
    }

    protected override float GetSquaredReachDistanceOf(T reachable)
    {
        return squaredReach;
    }
}
