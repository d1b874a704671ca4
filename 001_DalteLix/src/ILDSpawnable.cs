/// <summary>
/// Marker interface with no members; a type opts in by implementing it.
/// </summary>
public interface ILDSpawnable
{
}
