/// <summary>
/// Finds touchables whose trigger areas overlap the brain's bounding box.
/// </summary>
public class KappaTouchablesFinder : KappaFinder
{
    protected override FinderStrategy CreateStrategy()
    {
        return new OverlapFinderStrategy<ITouchable>(this, brain.bbox);
    }
}
