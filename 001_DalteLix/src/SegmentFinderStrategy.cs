/*
 * A finder strategy for OisterFindable types that only passes the finder to the base constructor.
 */
using UnityEngine;

public class SegmentFinderStrategy<T> : FinderStrategy where T : OisterFindable
{
    public SegmentFinderStrategy(KappaFinder finder) : base(finder)
    {
    }
}
