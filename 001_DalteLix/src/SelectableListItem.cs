using UnityEngine;

/// <summary>
/// List entries only request selection changes; the manager decides and then calls
/// UpdateSelectionFeedback.
/// </summary>
public abstract class SelectableListItem : MonoBehaviour
{
    /// <summary>
    /// Callback for requesting to select or deselect an item.
    /// Items should not request selection on their own.
    /// The request will be responded by the list manager.
    /// </summary>
    public SelectionChangeDelegate selectionChangeListeners;

    /// <summary>
    /// Stays 0 until a subclass calls SetData.
    /// </summary>
    protected int index;
    protected bool interactable;

    /// <summary>
    /// Requests are dropped unless the item is interactable and has a listener.
    /// </summary>
    public void AskSelected(bool selected)
    {
        CallSelectionListeners(selected);
    }

    private void CallSelectionListeners(bool selected)
    {                
        if (interactable && selectionChangeListeners != null)
            selectionChangeListeners(this, selected);
    }

    public virtual void SetInteractable(bool interactable)
    {
        this.interactable = interactable;
    }

    public int GetIndex()
    {
        return index;
    }

    protected void SetData(int index)
    {
        this.index = index;
    }

    /// <summary>
    /// Function called by the manager when the selection status is changed.
    /// </summary>
    /// <param name="selected"></param>
    public abstract void UpdateSelectionFeedback(bool selected);

    public delegate void SelectionChangeDelegate(SelectableListItem item, bool selected);
}
