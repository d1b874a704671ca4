/// <summary>
/// Subclass of BrainBase that declares no members of its own.
/// </summary>
public class ActorSession : BrainBase
{
}
