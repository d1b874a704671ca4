/// <summary>
/// Finds ladders whose trigger areas overlap the brain's bounding box.
/// </summary>
public class KappaLaddersFinder : KappaFinder
{
    protected override FinderStrategy CreateStrategy()
    {
        return new OverlapFinderStrategy<OisterLadder>(this, brain.bbox);
    }
}
