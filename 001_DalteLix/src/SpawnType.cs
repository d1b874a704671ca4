/// <summary>
/// Six spawn kinds; none is 0 and therefore the default value.
/// </summary>
public enum SpawnType
{
    none,
    village,
    atVillage,
    atMiome,
    checkpoint,
    vanguard,
}
