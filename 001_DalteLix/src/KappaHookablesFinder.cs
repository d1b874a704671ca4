/// <summary>
/// Finds hookables above the brain within the grappler's fixed squared reach, keeping those on the
/// facing side or close by in x.
/// </summary>
public class KappaHookablesFinder : KappaFinder
{
    protected override FinderStrategy CreateStrategy()
    {
        return new AboveOnlyReachFinderStrategy<OisterHookable>(
            this,
            brain.GetConcreteCapacityOfType<KappaVisualInfo>().GetFacingDirection,
            brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataJobGrappler>().squaredReach);
    }
}
