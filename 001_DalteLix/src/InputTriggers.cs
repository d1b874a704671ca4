/// <summary>
/// Left (LT) or right (RT) trigger, with NONE at 0 for neither.
/// </summary>
public enum InputTriggers
{
    NONE,
    LT,
    RT
}
