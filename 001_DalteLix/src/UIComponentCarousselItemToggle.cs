/*
 * Adds an on/off flag to a carousel slot. Toggle flips selected on the content object itself, so
 * the owning carousel's CountToggled sees the change; it then redraws the selector sprite and
 * sends Valid.
 */
using DalteLix.UIComponent;
using UnityEngine;

public class UIComponentCarousselItemToggle : UIComponentCarousselItem
{
    public UIComponentImage selectorImg;

    public Sprite selectedSprite;

    public Sprite unselectedSprite;

    public bool isSelected()
    {
        return content.selected;
    }

    public override void Init()
    {
        base.Init();
    }

    public override void SetContent(CarousselItemContent newContent)
    {
        base.SetContent(newContent);

        // The selector reads content.selected, so it is redrawn only when content is given.
        if (newContent != null)
        {
            UpdateSelector();
        }
    }

    public bool IsToggled => content.selected;

    public bool Toggle()
    {
        content.selected = !content.selected;

        UpdateSelector();

        SendNotification("Valid");

        return content.selected;
    }

    private void UpdateSelector()
    {
        selectorImg.SetContent(content.selected ? selectedSprite : unselectedSprite);
    }

    public override void Select()
    {
        base.Select();
    }
}
