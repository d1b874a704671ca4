/// <summary>
/// One bit per power, stored as a mask by EnumFlagUnlock; none, None and NUN are the empty mask.
/// </summary>
[System.Flags]
public enum GameplayFeaturePower
{
    none = 0,
    None = none,
    NUN = none,
    powerDiver = 1 << 0,
    powerGrappler = 1 << 1,
    powerMiner = 1 << 2,
    powerUmbrella = 1 << 3,
}
