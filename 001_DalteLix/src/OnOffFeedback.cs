/// <summary>
/// Feedback that is switched on and off, recording its state in active and routing SetActive
/// through the overridable On and Off.
/// </summary>
public abstract class OnOffFeedback : Feedback
{
    protected bool active { get; private set; }

    public void SetActive(bool value)
    {
        if (value) On();

        else Off();
    }
    public virtual void On()
    {
        active = true;
        gameObject.SetActive(true);
    }
    public virtual void Off()
    {
        active = false;
        gameObject.SetActive(false);
    }
}
