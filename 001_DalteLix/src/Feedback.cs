/// A base class that represent a UI callback that is visible on-screen.
/// "tell" a message.
public abstract class Feedback : TiniesAtom
{
    /// <summary>
    /// Hides by turning off the whole object, children included.
    /// </summary>
    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
