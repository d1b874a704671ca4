/// <summary>
/// Saved as its int value by VillageEggsField: the order is the save format.
/// </summary>
public enum EggliesState
{
    Nurished,
    LilEggs,
    MidEggs,
    BigEggs,
    Hatched,
    Hidden,
}
