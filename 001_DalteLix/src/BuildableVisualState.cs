/// <summary>
/// Four visual states of a buildable, numbered 0 to 3 in declared order.
/// </summary>
public enum BuildableVisualState
{
    hidden,
    ghost,
    constructing,
    active,
}
