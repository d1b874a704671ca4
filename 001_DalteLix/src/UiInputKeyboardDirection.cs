/*
 * Fills directional key icons from keyboard data and does nothing when no keyboard data is
 * available. set(style) fills every slot with the left stick's keys, slot i holding the i-th
 * InputCardinal value. set(verb) uses the verb's stick and style with a fixed W, N, E, S slot
 * order, and only for the directions the verb uses. In both cases, slots beyond an array's length
 * and null entries are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiInputKeyboardDirection : MonoBehaviour
{
    [SerializeField]
    Image[] images;
    [SerializeField]
    SpriteRenderer[] sprites;
    public void set(ActionVerb.Style style)
    {
        var dataKeyboard = TiniesControllerSwapper.ExtractKeyboard();
        if (dataKeyboard == null)
        {
            return;
        }

        // Slot order follows the order in which the enum declares its values.
        var names = System.Enum.GetValues(typeof(InputCardinal)) as InputCardinal[];
        for (int i = 0; i < names.Length; i++)
        {
            InputCardinal dir = names[i];
            var sprite = dataKeyboard.getKeyboardCardinal(InputJoystickSide.LEFT, dir).GetIconByStyle(style);

            if (images.Length > i && images[i] != null)
                images[i].sprite = sprite;
            if (sprites.Length > i && sprites[i] != null)
                sprites[i].sprite = sprite;
        }
    }

    public void set(ActionVerb verb)
    {
        var dataKeyboard = TiniesControllerSwapper.ExtractKeyboard();
        if (dataKeyboard == null)
        {
            return;
        }

        var names = System.Enum.GetNames(typeof(InputCardinal));
        for (int k = 0; k < names.Length; k++)
        {
            // The index k is cast straight to InputCardinal.
            var dir = (InputCardinal)k;
            // Maps each direction to a slot: W to 0, N to 1, E to 2 and S to 3.
            var id = dir switch
            {
                InputCardinal.W => 0,
                InputCardinal.N => 1,
                InputCardinal.E => 2,
                InputCardinal.S => 3,
                _ => -1,
            };

            // Directions the verb does not use leave their slot's sprite unchanged.
            if (verb.Input.hasCardinal(dir))
            {
                var sprite = dataKeyboard.getKeyboardCardinal(verb.Input.Stick, dir).GetIconByStyle(verb.style);
                if (images.Length > id && images[id] != null)
                    images[id].sprite = sprite;
                if (sprites.Length > id && sprites[id] != null)
                    sprites[id].sprite = sprite;
            }
        }
    }
}
