/// <summary>
/// Finds triggerables whose trigger areas overlap the brain's bounding box.
/// </summary>
public class KappaTriggerablesFinder : KappaFinder
{
    protected override FinderStrategy CreateStrategy()
    {
        return new OverlapFinderStrategy<OisterTriggerable>(this, brain.bbox);
    }
}
