/// <summary>
/// A, B and C are 0, 1 and 2: minigames cast client indices to these.
/// </summary>
public enum MerlieToCreate
{
    A,
    B,
    C,
}
