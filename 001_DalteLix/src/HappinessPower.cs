/// <summary>
/// Seven happiness levels, from unknow at 0 up to full at 6.
/// </summary>
public enum HappinessPower
{
    unknow,
    veryLow,
    low,
    medium,
    high,
    veryHigh,
    full,
}
