/*
 * Keeps the sprite for one verb in step with the active controller. It subscribes to the
 * controller swapper while enabled and unsubscribes when disabled. On each swap it writes the
 * active controller's icon for the verb into the sprite renderer and the image, skipping either
 * one if it is not assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Obsolete("only use interface and subcription")]
public class UiInputControllerSwapper : TiniesObject, TiniesControllerSwapper.iControllerSwapper
{
    [SerializeField]
    private SpriteRenderer        renderSprite;

    [SerializeField]
    private Image                 renderImage;

    [SerializeField]
    private InteractableInputSelector inputSelector;
    [SerializeField]
    private ActionVerb            verb;

    protected override void onEnabled()
    {
        base.onEnabled();
        TiniesControllerSwapper.subReact(this, true);
    }

    protected override void onDisabled()
    {
        base.onDisabled();
        TiniesControllerSwapper.subReact(this, false);
    }

    public void doSwapControllerIcons()
    {
        var ctrl = TiniesControllerSwapper.GetActiveController();

        // Both renderers may be set; each one that is unassigned is simply skipped.
        if (renderSprite != null)
        {
            renderSprite.sprite = ctrl.getIconByVerb(verb);
        }

        if (renderImage != null)
        {
            renderImage.sprite = ctrl.getIconByVerb(verb);
        }
    }

}
