/// <summary>
/// Abstract base grouping kappas that provide information; it adds no members.
/// </summary>
public abstract class KappaInfoProvider : KappaBase
{
}
