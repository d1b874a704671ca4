/// <summary>
/// Gamepad buttons: four face buttons by compass direction, start, return and two bumpers, with
/// NONE at 0.
/// </summary>
public enum InputButtons
{
    NONE,
    PAD_NORTH,
    PAD_EAST,
    PAD_SOUTH,
    PAD_WEST,
    START,
    RETURN,
    BL,
    BR
}
