/*
 * Shows a keyboard prompt for an action verb. set picks one of the layouts from the shape of the
 * verb's input and fills its keys with icons from the keyboard icon data. It then shows only that
 * layout's group and makes the prompt visible. Fill reads and writes an image's fill amount.
 */
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.UI;

public class UiComponentInputKeyboard : UIComponent
{
    [SerializeField] CanvasGroup group;

    [Header("keyboard")]
    public Image uiFill;
    public Couple[] layouts;

    public float Fill
    {
        get => uiFill.fillAmount;
        set => uiFill.fillAmount = value;
    }

    public override Cysharp.Threading.Tasks.UniTask Appear(System.Threading.CancellationToken token)
    {
        if (group != null) group.alpha = 1;
        return base.Appear(token);
    }

    public override void AppearInstantly()
    {
        base.AppearInstantly();
        if (group != null) group.alpha = 1;
    }

    public void set(ActionVerb averb)
    {
        DataControllerIconsKeyboard control = TiniesControllerSwapper.ExtractKeyboard();
        if (control == null)
        {
            Debug.LogError("asking to set keyboard input gizmo, but active controller is not keyboard ?");
            return;
        }

        // Four-way is tested first, so it wins over horizontal or vertical. Layout 0 is a single
        // key, 1 is west/east, 2 is north/south, and 3 is north, east, south, west; an index of 3
        // needs layouts to hold at least four entries.
        int key_layout = 0;
        if (averb.Input.isKeyboardFourWays)
            key_layout = 3;
        else if (averb.Input.isKeyboardHorizontal)
            key_layout = 1;
        else if (averb.Input.isKeyboardVertical)
            key_layout = 2;

        Couple layout = layouts[key_layout];
        switch (key_layout)
        {
            case 0:
                // A single-key layout with a stick bound is treated as an error: it logs and
                // returns before any layout is shown or the prompt appears.
                if (averb.Input.Stick != InputJoystickSide.NONE)
                {
                    Debug.LogError("layout#0 & stick input ??", this);
                    Debug.LogError("verb:" + averb, averb.verb);
                    Debug.LogError("input:" + this, this);
                    return;
                }

                layout.keys[0].SetContent(control.getIconByVerb(averb));
                break;

            case 1:
                // Each key takes the cardinal icon of the verb's stick, in the verb's style, with
                // keys filled in the order the directions are listed for the layout.
                layout.keys[0].SetContent(control.getKeyboardCardinal(averb.Input.Stick, InputCardinal.WEST).GetIconByStyle(averb.style));
                layout.keys[1].SetContent(control.getKeyboardCardinal(averb.Input.Stick, InputCardinal.EAST).GetIconByStyle(averb.style));
                break;

            case 2:
                layout.keys[0].SetContent(control.getKeyboardCardinal(averb.Input.Stick, InputCardinal.NORTH).GetIconByStyle(averb.style));
                layout.keys[1].SetContent(control.getKeyboardCardinal(averb.Input.Stick, InputCardinal.SOUTH).GetIconByStyle(averb.style));
                break;

            case 3:
                layout.keys[0].SetContent(control.getKeyboardCardinal(averb.Input.Stick, InputCardinal.NORTH).GetIconByStyle(averb.style));
                layout.keys[1].SetContent(control.getKeyboardCardinal(averb.Input.Stick, InputCardinal.EAST).GetIconByStyle(averb.style));
                layout.keys[2].SetContent(control.getKeyboardCardinal(averb.Input.Stick, InputCardinal.SOUTH).GetIconByStyle(averb.style));
                layout.keys[3].SetContent(control.getKeyboardCardinal(averb.Input.Stick, InputCardinal.WEST).GetIconByStyle(averb.style));
                break;
        }

        for (int i = 0; i < layouts.Length; i++)
            layouts[i].group.alpha = i == key_layout ? 1 : 0;

        AppearInstantly();
    }

    [System.Serializable]
    public struct Couple
    {
        public CanvasGroup group;
        public UIComponentImage[] keys;

        /// <summary>
        /// Appends the group's name to the default struct text.
        /// </summary>
        public override string ToString() => base.ToString() + " :" + group.name;
    }
}
