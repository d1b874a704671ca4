/// <summary>
/// Find action whose finder is the brain's KappaSpottablesFinder capacity.
/// </summary>
public class KappaToSpot : KappaToFind
{
    protected override KappaFinder GetFinder() {
        return brain.GetConcreteCapacityOfType<KappaSpottablesFinder>();
    }
}
