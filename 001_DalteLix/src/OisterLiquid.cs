/// <summary>
/// Abstract base for liquid actors; adds no members to the brain actor.
/// </summary>
public abstract class OisterLiquid : OisterActor<BrainBase>
{
}
