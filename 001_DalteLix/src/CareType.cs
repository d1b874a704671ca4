/// <summary>
/// Seven care kinds, numbered 0 to 6 in declared order.
/// </summary>
public enum CareType
{
    playable,
    helpable,
    progress,
    garden,
    cleanableZone,
    villageEvent,
    villageQuest,
}
