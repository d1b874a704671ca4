/*
 * Shows the active controller's button icon for one action verb on a sprite renderer or a UI
 * image. The icon is refreshed whenever the object is shown and on forced validation, and
 * validation logs an error when the verb or both renderers are missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiControllerReactorGamepad : TiniesObject
{
    [SerializeField]
    protected ActionVerb verb;
    [SerializeField]
    private SpriteRenderer sprRender;
    [SerializeField]
    private Image imgRender;
    public bool HasRender => sprRender != null || imgRender != null;

    public bool IsProperlySetup => verb != null && HasRender;

    public bool match(InputButtons i)
    {
        // True when the verb's input matches the given button.
        return verb.Input.isInput(i);
    }

    protected override void validate(bool force = false)
    {
        base.validate(force);
        if (verb == null)
        {
            Debug.LogError("no verb set ? ", this);
        }
        else if (!HasRender)
        {
            Debug.LogError("need to setup render", this);
        }
        if (force) { doControlsSwap(); }
    }

    public void setVisibility(bool visible)
    {
        gameObject.SetActive(visible);
        if (visible) { doControlsSwap(); }
    }

    protected override void evalSanityCheck()
    {
        base.evalSanityCheck();
        sanityAppendState("internal verb is null", verb != null);
    }

    protected virtual Sprite fetchSprite()
    {
        // Subclasses may override this; here the active controller supplies the icon for the verb.
        var bindeur = TiniesControllerSwapper.GetActiveController();
        return bindeur.getIconByVerb(verb);
    }

    public void doControlsSwap()
    {
        Sprite sprite = fetchSprite();
        if (sprRender != null) { sprRender.sprite = sprite; }
        if (imgRender != null) { imgRender.sprite = sprite; }
    }
}
