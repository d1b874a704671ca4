/// <summary>
/// A box that TriggersChecker compares against the areas of one type, told when each starts and
/// stops overlapping it.
/// </summary>
public interface ITriggerReactor : ITriggerArea
{
    void TriggerEnter(ITriggerArea area);
    void TriggerExit(ITriggerArea area);
}
