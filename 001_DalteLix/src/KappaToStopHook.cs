/// <summary>
/// Find action whose finder is the brain's KappaSpottableHooksFinder capacity.
/// </summary>
public class KappaToStopHook : KappaToFind
{
    protected override KappaFinder GetFinder() {
        return brain.GetConcreteCapacityOfType<KappaSpottableHooksFinder>();
    }

}
