/*
 * List item wrapping a Unity Button. Selection and hover both go through AskSelected, and the list
 * manager answers by calling UpdateSelectionFeedback, which swaps the background color. Clicks
 * invoke clickListeners with the item's index.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectableButton : SelectableListItem, ISelectHandler, IDeselectHandler, IPointerEnterHandler
{
    public ClickDelegate clickListeners;

    public Button button;
    public Color selectedBackgroundColor;
    private Color defaultBackgroundColor;

    private void Awake()
    {
        // Stores the inspector color so deselection can restore it; button must be assigned before
        // Awake.
        defaultBackgroundColor = button.image.color;
    }

    public override void SetInteractable(bool interactable)
    {
        base.SetInteractable(interactable);
        // Also stores the flag in the base class, which blocks selection requests while not
        // interactable.
        button.interactable = interactable;
    }

    public override void UpdateSelectionFeedback(bool selected)
    {
        button.image.color = selected ? selectedBackgroundColor : defaultBackgroundColor;
    }

    public void OnClick()
    {
        if (clickListeners != null)
            clickListeners(index);
    }

    public void OnSelect(BaseEventData eventData)
    {
        AskSelected(true);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        AskSelected(false);
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {        
        // Selecting the button fires OnSelect, so hovering follows the same path as gamepad
        // selection.
        button.Select();
    }

    public delegate void ClickDelegate(int index);
}
