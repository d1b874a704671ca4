/// <summary>
/// Abstract base grouping kappas that publish events; it adds no members.
/// </summary>
public abstract class KappaEventPublisher : KappaBase
{
}
