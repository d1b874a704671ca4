/// <summary>
/// Four node item kinds; Ground is 0 and therefore the default value.
/// </summary>
public enum NodeItemType
{
    Ground,
    floor,
    roof,
    Ladder,
}
