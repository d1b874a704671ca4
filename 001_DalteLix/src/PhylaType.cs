/// <summary>
/// Phyla kind: none, actions or emotions, with none at 0.
/// </summary>
public enum PhylaType
{
    none,
    actions,
    emotions,
}
