/// <summary>
/// One bit per village feature, stored as a mask by EnumFlagUnlock; NUN, empty and nothing are the
/// empty mask.
/// </summary>
[System.Flags]
public enum GameplayFeatureVillage
{
    NUN = 0,
    empty = NUN,
    nothing = NUN,
    villageCare = 1 << 0,
    villageConstruction = 1 << 1,
    villageMood = 1 << 2,
    villageFlowers = 1 << 3,
    villageSculptures = 1 << 4,
    villageColoring = 1 << 5,
    villageIncarnation = 1 << 6,
    villageHomeless = 1 << 7,
}
