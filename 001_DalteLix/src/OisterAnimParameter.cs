/// <summary>
/// Animator triggers that OisterAnimTrigger sets, by name.
/// </summary>
public enum OisterAnimParameter
{
}
