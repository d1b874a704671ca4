/// <summary>
/// Quests of equal completion sort in this order, principal first.
/// </summary>
public enum QuestType
{
    Principal,
    Secondary,
}
