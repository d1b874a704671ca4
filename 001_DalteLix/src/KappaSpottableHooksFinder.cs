/// <summary>
/// Finds spottable hooks above the brain, within each hook's own reach, on the facing side or near
/// in x.
/// </summary>
public class KappaSpottableHooksFinder : KappaFinder
{
    protected override FinderStrategy CreateStrategy()
    {
        return new AboveOnlyReachableFinderStrategy<OisterSpottableHook>(this, brain.GetConcreteCapacityOfType<KappaVisualInfo>().GetFacingDirection);
    }
}
