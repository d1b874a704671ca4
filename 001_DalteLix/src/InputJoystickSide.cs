/// <summary>
/// Left or right stick; None is an alias of NONE, and both are 0.
/// </summary>
public enum InputJoystickSide
{
    NONE,
    LEFT,
    RIGHT,
    None = NONE
}
