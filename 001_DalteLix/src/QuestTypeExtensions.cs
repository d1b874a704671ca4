/// <summary>
/// Maps a quest type to a short ID: MQ for principal, SQ for secondary, empty for any other value.
/// </summary>
public static class QuestTypeExtensions
{
    public static string ToStringID(this QuestType questType)
    {
        switch (questType)
        {
            case QuestType.Principal: return "MQ";
            case QuestType.Secondary: return "SQ";
            default: return string.Empty;
        }
    }
}
