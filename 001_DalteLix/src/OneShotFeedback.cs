/// <summary>
/// Feedback fired by activating its game object; hiding is left to Hide.
/// </summary>
public abstract class OneShotFeedback : Feedback
{
    public virtual void Trigger()
    {
        gameObject.SetActive(true);
    }
}
