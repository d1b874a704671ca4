/// <summary>
/// Four quest events: started, updated, completed, and a change of the active quest.
/// </summary>
public enum QuestEvent
{
    Started,
    Updated,
    Completed,
    ActiveQuestChanged,
}
