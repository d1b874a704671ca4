/*
 * Overrides the gamepad sprite lookup. When keyboard data is available and the verb is bound to a
 * stick, it shows the key for keyCardinal on that stick in the verb's style. In every other case
 * it falls back to the base gamepad sprite.
 */
using UnityEngine;

public class UiControllerReactorKeyboard : UiControllerReactorGamepad
{
    [SerializeField]
    private InputCardinal keyCardinal;

    protected override Sprite fetchSprite()
    {
        var dataKeyboard = TiniesControllerSwapper.ExtractKeyboard();
        if (dataKeyboard != null)
        {
            // A null verb only logs a warning and falls through to the base sprite.
            if (verb == null)
            {
                Debug.LogWarning("missing verb ? " + name, this);
            }
            else if (verb.Input.Stick != InputJoystickSide.None)
            {
                return dataKeyboard.getKeyboardCardinal(verb.Input.Stick, keyCardinal).GetIconByStyle(verb.style);
            }
        }

        return base.fetchSprite();
    }
}
