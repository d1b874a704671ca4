/// <summary>
/// D-pad directions by compass, with NONE at 0 for no direction.
/// </summary>
public enum InputDPad
{
    NONE,
    DPAD_NORTH,
    DPAD_EAST,
    DPAD_SOUTH,
    DPAD_WEST
}
