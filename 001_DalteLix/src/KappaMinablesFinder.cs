/// <summary>
/// Finds minables overlapping the pickaxe bounding box assigned on this component.
/// </summary>
public class KappaMinablesFinder : KappaFinder
{
    public BoundingBoxBounds pickaxeBbox;

    protected override FinderStrategy CreateStrategy()
    {
        return new OverlapFinderStrategy<OisterMinable>(this, pickaxeBbox);
    }
}
