/// <summary>
/// Serializable holder of a single required quantity, editable in the inspector.
/// </summary>
[System.Serializable]
public class IdentityRequirement
{
    public int quantity;
}
