/*
 * Holds the data for one carousel entry and draws it in a slot. SetContent picks the content
 * sprite and tints from that data, and Select and Deselect swap the state sprite and show or hide
 * the stroke. stateSprites is indexed by the State enum, so it needs at least three entries, in
 * Locked, Unlocked, Selected order.
 */
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CarousselItemContent
{
    public string debug;

    public Sprite sprite;

    public Color color;

    public Color bgColor;

    public bool selected = false;

    public bool unlocked = false;

    /// <summary>
    /// Instances built here are unlocked unless told otherwise; the false default of unlocked
    /// applies only when this constructor is not used.
    /// </summary>
    public CarousselItemContent(Sprite sp, Color c, Color backgroundColor, bool unlocked = true)
    {
        sprite = sp;
        color = c;
        bgColor = backgroundColor;
        this.unlocked = unlocked;
    }
}

public class UIComponentCarousselItem : UIComponentComposite
{
    public UIComponentImage stateImage;

    public UIComponentImage contentImage;

    public UIComponentImage strokeImage;

    [SerializeField]
    [Tooltip("runtime")]
    protected CarousselItemContent content;

    public Sprite[] stateSprites; // sprite state declared in order as enum State

    public Sprite emptyContent;  // empty content

    public override void Init()
    {
        base.Init();
        stateImage.SetContent(stateSprites[(int)State.Unlocked]);
        contentImage.SetContent(emptyContent);
    }

    public bool IsLocked()
    {
        // A slot with no stored content counts as locked.
        return content == null || !content.unlocked;
    }

    public override void Select()
    {
        base.Select();
        stateImage.SetContent(stateSprites[(int)State.Selected]);
        strokeImage?.AppearInstantly();
    }

    public override void Deselect()
    {
        base.Deselect();
        stateImage.SetContent(stateSprites[(int)State.Unlocked]);
        strokeImage?.DisappearInstantly();
    }

    public virtual void SetContent(CarousselItemContent newContent)
    {
        // Null only resets the images to the empty look; the stored content field keeps its
        // previous value.
        if (newContent == null)
        {
            contentImage.SetContent(emptyContent);
            stateImage.image.color = Color.white;
            return;
        }

        content = newContent;

        contentImage.image.color = newContent.color;
        stateImage.image.color = content.bgColor;

        // A locked item shows the Locked state sprite as its content, and the grey background
        // replaces bgColor.
        if (!newContent.unlocked)
        {
            contentImage.SetContent(stateSprites[(int)State.Locked]);
            stateImage.image.color = Color.grey;
        }
        else if (newContent.sprite != null)
        {
            contentImage.SetContent(newContent.sprite);
        }
        else
        {
            contentImage.SetContent(emptyContent);
        }
    }

    public enum State
    {
        Locked = 0,
        Unlocked = 1,
        Selected = 2
    }
}
