/// <summary>
/// Finds deposit areas whose trigger areas overlap the brain's bounding box, reusing the touchables
/// finder.
/// </summary>
public class KappaDepositAreasFinder : KappaTouchablesFinder
{
    protected override FinderStrategy CreateStrategy()
    {
        return new OverlapFinderStrategy<OisterDepositArea>(this, brain.bbox);
    }
}
