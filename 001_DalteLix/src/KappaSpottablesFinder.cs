/// <summary>
/// Finds spottables within each one's own reach that the brain faces or is horizontally near.
/// </summary>
public class KappaSpottablesFinder : KappaFinder
{
    protected override FinderStrategy CreateStrategy()
    {
        return new ReachableFinderStrategy<OisterSpottable>(this, brain.GetConcreteCapacityOfType<KappaVisualInfo>().GetFacingDirection);
    }
}
