/// <summary>
/// Selection turns the feedback on and deselection turns it off; changes in selectability do
/// nothing by default.
/// </summary>
public abstract class SelectionFeedback : OnOffFeedback
{
    public virtual void OnSelection()
    {
        On();
    }
    public virtual void OnDeselection()
    {
        Off();
    }

    public virtual void OnBecameSelectable()
    {

    }

    public virtual void OnBecameUnselectable()
    {

    }
}
