/// <summary>
/// An area that is also told which reactor entered or left it.
/// </summary>
public interface ITriggerAreaActive : ITriggerArea
{
    void TriggerEntered(ITriggerReactor reactor);
    void TriggerExited(ITriggerReactor reactor);
}
