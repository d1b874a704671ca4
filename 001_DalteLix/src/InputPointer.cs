/// <summary>
/// Left or right pointer side, with NONE at 0 for neither.
/// </summary>
public enum InputPointer
{
    NONE,
    LEFT,
    RIGHT
}
