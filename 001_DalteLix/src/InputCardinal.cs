/// <summary>
/// Flags so directions combine, for example NORTH | EAST = 3; the one-letter names are aliases with
/// the same values.
/// </summary>
[System.Flags]
public enum InputCardinal
{
    NONE = 0,
    NORTH = 1,
    EAST = 2,
    SOUTH = 4,
    WEST = 8,
    N = NORTH,
    E = EAST,
    S = SOUTH,
    W = WEST
}
