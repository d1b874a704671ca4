/// <summary>
/// Three movement paces; Walk is 0 and therefore the default value.
/// </summary>
public enum MovementPace
{
    Walk,
    Sneak,
    Run,
}
