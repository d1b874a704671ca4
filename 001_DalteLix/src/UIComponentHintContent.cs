/*
 * Shows one icon hinting at an action verb, picked from the icon set of the active controller,
 * plus cardinal arrows for gamepad sets. The icon is refreshed when the component turns active
 * and, if autoSubSwap is set, on later controller swaps until it turns inactive.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Singleton;
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.Events;

public class UIComponentHintContent : UIComponent, TiniesControllerSwapper.iControllerSwapper
{
    public bool autoSubSwap = false;

    public bool isKeyboardKey = false;
    
    [Header("inputs")]
    public ActionVerb averb;

    [Header("refs")]
    public UIComponentImage uiIcon;

    [Header("cardinal")]
    public UiComponentInputGamepad.Arrows arrows;

    public DataActionVerb Verb
    {
        get
        {
            if (averb.verb != null)
            {
                return averb.verb;
            }
            return null;
        }
    }

    public override void Init()
    {
        base.Init();

        // A verb with no input gets an error logged, but Init carries on and hides the arrows.
        if (!averb.Input.HasAnyInput)
        {
            Debug.LogError("no input is setup in verb:" + averb.verb.name + " ?", averb.verb);
        }

        arrows.hide();
    }

    protected override void toggleActivity(bool activity)
    {
        base.toggleActivity(activity);
        if (activity)
        {
            RefreshContent();
            if (autoSubSwap)
            TiniesControllerSwapper.subReact(this, true);
        }
        else
        {
            // Unsubscribing happens on every deactivation, whether or not autoSubSwap subscribed.
            TiniesControllerSwapper.subReact(this, false);
        }
    }
    
    private void RefreshContent()
    {
        doSwapControllerIcons();
    }

    public void doSwapControllerIcons()
    {
        if (averb == null)
        {
            return;
        }

        var ctrlr = TiniesControllerSwapper.GetActiveController();

        // A gamepad icon set is checked first and returns early, after setting both the arrows and
        // the verb icon.
        if (ctrlr is DataControllerIcons padIcons)
        {
            arrows.set(averb.Input.Cardinal, padIcons.getIconCardinal(averb.style));
            @set();
            return;
        }

        if (isKeyboardKey && ctrlr is DataControllerIconsKeyboard keyboardIcons)
        {
            // For a stick input, the keyboard key for that stick and cardinal replaces the verb
            // icon. Without isKeyboardKey, a keyboard set leaves the icon unchanged.
            if (averb.Input.Stick != InputJoystickSide.None)
            {
                var key = keyboardIcons.getKeyboardCardinal(averb.Input.Stick, averb.Input.Cardinal);
                this.uiIcon.SetContent(key.GetIconByStyle(averb.style));
                return;
            }
            
            @set();
        }
    }

    private void @set()
    {
        var sprite = TiniesControllerSwapper.GetActiveController().getIconByVerb(averb);

        if (sprite == null)
        {
            Debug.LogError("no icon returned on " + this.name + " by " + averb, this);
            return;
        }

        uiIcon.SetContent(sprite);
    }
}
