/// <summary>
/// Two enums: a pad section and a compass direction within it, each with none at 0.
/// </summary>
public enum PadSection
{
    none,
    buttons,
    dpads
}

public enum PadSectionDirection
{
    none,
    north,
    east,
    south,
    west
}
