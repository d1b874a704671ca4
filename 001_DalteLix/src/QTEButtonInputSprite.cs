/*
 * Shows the icon for the linked button event's button, in its style, from the active controller.
 * It refreshes on setup and on every enable.
 */
using UnityEngine.UI;

public class QTEButtonInputSprite : TiniesObject
{
    public ButtonQTE qte;
    protected override void setupInternal()
    {
        base.setupInternal();
        refresh();
    }

    protected override void onEnabled()
    {
        base.onEnabled();
        refresh();
    }

    void refresh()
    {
        DataControllerBlueprint controller = TiniesControllerSwapper.GetActiveController();
        // Without an active controller, the current sprite is left unchanged.
        if (controller == null)
            return;

        UnityEngine.Sprite sprite = controller.getIconByButton(qte.button, qte.style);
        // Both a SpriteRenderer and a UI Image are updated when present, so one component serves
        // world and UI objects.
        UnityEngine.SpriteRenderer spriteRenderer = GetComponent<UnityEngine.SpriteRenderer>();
        if (spriteRenderer != null)
            spriteRenderer.sprite = sprite;

        Image image = GetComponent<Image>();
        if (image != null)
            image.sprite = sprite;
    }
}
