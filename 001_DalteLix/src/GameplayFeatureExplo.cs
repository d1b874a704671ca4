/// <summary>
/// One bit per exploration feature, stored as a mask by EnumFlagUnlock; NUN and on_starter are the
/// empty mask.
/// </summary>
[System.Flags]
public enum GameplayFeatureExplo
{
    NUN = 0,
    on_starter = NUN,
    recruit = 1 << 0,
    leaderSwap = 1 << 1,
    stack = 1 << 2,
    stackThrow = 1 << 3,
    acrobat = 1 << 4,
    leaveGroup = 1 << 5,
    revive = 1 << 6,
    distanceDeath = 1 << 7,
    map = 1 << 8,
    returnToVillage = 1 << 9,
    returnToExplo = 1 << 10,
}
