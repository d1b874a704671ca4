/*
 * Puts one keyboard icon into an image. Without keyboard data it logs a warning and leaves the
 * sprite unchanged. A verb takes priority; only when it has none is the icon looked up from couple
 * and style.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiInputKeyboardMapping : MonoBehaviour
{
    public Image canvas;

    [HeaderAttribute("using verb")]
    public ActionVerb         averb;

    [HeaderAttribute("using controller map")]
    public ActionVerb.Style   style;
    public InteractableInputSelector couple;

    public void set()
    {
        var dataKeyboard = TiniesControllerSwapper.ExtractKeyboard();
        if (dataKeyboard == null)
        {
            Debug.LogWarning("active controller is NOT keyboard");
            return;
        }

        // When averb.verb is set, couple and style are ignored.
        if (averb.verb != null)
        {
            canvas.sprite = dataKeyboard.getIconByVerb(averb);
            return;
        }

        var ico = dataKeyboard.getIconByMapping(couple, style);
        canvas.sprite = ico;
    }
}
