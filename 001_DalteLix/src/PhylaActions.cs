/// <summary>
/// The name of a value is the key of its prefab in DataPhylas; none (0) shows no action.
/// </summary>
public enum PhylaActions
{
    none,
}
