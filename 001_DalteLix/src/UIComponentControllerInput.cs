/*
 * Draws one input prompt for an action verb: its label, a gamepad or keyboard glyph, a locked or
 * unlocked frame, and a fill gauge shared by both glyph views. It subscribes to controller swaps
 * and language changes in Awake and unsubscribes in OnDestroy; both events lead back to refreshing
 * the label or the glyphs. The CanProcess methods report whether a given button, pad direction or
 * trigger belongs to this verb while the prompt is visible and unlocked, and send InputProcessed
 * when it does. The input bar asks its prompts in turn.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.Events;

public class UIComponentControllerInput : UIComponentComposite, fwp.localizator.iLanguageChangeReact, TiniesControllerSwapper.iControllerSwapper
{
    [Header("inputs")]
    public ActionVerb averb;

    [Header("refs")]
    public UiComponentInputGamepad uiGamepad;

    public UiComponentInputKeyboard uiKeyboard;

    public UIComponentText uiName;

    public UIComponentImage uiIcon;

    public UIComponentImage uiFrame;

    public Sprite lockedSprite;

    public Sprite unlockedSprite;

    [SerializeField]
    private Frame frame;

    public string VerbText
    {
        get
        {
            // The localized key label wins; otherwise the label already on screen is kept.
            var keyText = averb.Input.LabelLocalized;
            if (!string.IsNullOrEmpty(keyText))
            {
                return keyText;
            }

            return uiName.text.text;
        }
    }

    private bool inputLocked;

    public float Fill
    {
        get
        {
            // A missing view counts as 0 and the fuller view is reported: 0.3 on gamepad and 0.7
            // on keyboard read as 0.7.
            float gamepadFill = uiGamepad != null ? uiGamepad.Fill : 0f;
            float keyboardFill = uiKeyboard != null ? uiKeyboard.Fill : 0f;
            return Mathf.Max(gamepadFill, keyboardFill);
        }
        set
        {
            if (uiGamepad != null)
                uiGamepad.Fill = value;

            if (uiKeyboard != null)
                uiKeyboard.Fill = value;
        }
    }

    public bool matchInput(InputButtons btn)
    {
        return averb.Input.isInput(btn);
    }

    public bool matchInput(InputDPad dpad)
    {
        return averb.Input.isInput(dpad);
    }

    protected override void Awake()
    {
        base.Awake();
        Fill = 0f;
        TiniesControllerSwapper.subReact(this, true);
        TiniesLanguages.subReact(this, true);
    }

    protected override void validate()
    {
        base.validate();
        if (averb != null && averb.Input != null)
        {
            // Shows the raw label wrapped in braces, for example {Jump} for a label Jump.
            uiName.SetContent($"{"{"}{averb.verb.Input.Label}{"}"}");
            setDirty();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        TiniesControllerSwapper.subReact(this, false);
        TiniesLanguages.subReact(this, false);
    }

    public override void Init()
    {
        base.Init();

        uiGamepad?.Init();
        uiKeyboard?.Init();

        // Fields start empty; the label and frame are filled when RefreshContent runs on
        // appearing.
        uiName.SetContent(string.Empty);
        uiIcon.SetContent(null);
        uiFrame.SetContent(null);

        inputLocked = false;
    }

    public override async UniTask Appear(CancellationToken token)
    {
        // Content is refreshed before the base appearance starts, so the prompt is already up to
        // date when it shows.
        RefreshContent();
        await base.Appear(token);
    }

    public override void AppearInstantly()
    {
        base.AppearInstantly();
        RefreshContent();
    }

    private void RefreshContent()
    {
        uiName.SetContent(VerbText);

        uiFrame.SetContent(unlockedSprite);

        doSwapControllerIcons();

        // Every refresh, including the one after a language change, resets the gauge.
        Fill = 0f;
    }

    public void UpdateProgressTowardFill(float pgr)
    {
        // The gauge moves at most Time.deltaTime per call, so one unit per second at one call per
        // frame: from 0.5 toward 1 with deltaTime 0.02 it reaches 0.52. If the prompt was hidden,
        // AppearInstantly then runs RefreshContent, which sets Fill back to 0.
        Fill = Mathf.MoveTowards(Fill, pgr, Time.deltaTime);
        if (!IsVisible())
        {
            AppearInstantly();
        }
    }

    public void SetVisibility(bool visible)
    {
        if (visible)
        {
            AppearInstantly();
        }
        else
        {
            DisappearInstantly();
        }
    }

    public void SetLocked(bool state)
    {
        inputLocked = state;

        uiFrame.SetContent(inputLocked ? lockedSprite : unlockedSprite);
    }

    public bool IsLocked()
    {
        // A hidden prompt counts as locked, so hiding it also blocks the CanProcess checks.
        if (!IsVisible())
        {
            return true;
        }
        return (inputLocked);
    }

    public bool CanProcessDpad(InputDPad dpad)
    {
        if (IsLocked())
        {
            return false;
        }
        if (!averb.Input.isInput(dpad))
        {
            return false;
        }

        SendNotification("InputProcessed");
        return (true);
    }

    public bool CanProcessButton(InputButtons button)
    {
        if (IsLocked())
        {
            return false;
        }

        if (!averb.Input.isInput(button))
        {
            return false;
        }

        SendNotification("InputProcessed");
        return (true);
    }

    public bool CanProcessTriggers(InputTriggers trigger)
    {
        if (IsLocked())
        {
            return false;
        }
        if (!averb.Input.isInput(trigger))
        {
            return false;
        }

        SendNotification("InputProcessed");
        return (true);
    }

    public void ProcessStick(InputJoystickSide stick)
    {
        // Only the lock flag is checked here; unlike the CanProcess methods, a hidden prompt still
        // sends InputProcessed for a matching stick.
        if (inputLocked)
        {
            return;
        }

        if (!averb.Input.isInput(stick))
        {
            return;
        }

        SendNotification("InputProcessed");
    }

    public void onLanguageChange(string lang)
    {
        RefreshContent();
    }

    public void doSwapControllerIcons()
    {
        // The glyphs of an inactive object are left as they are.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (averb == null)
        {
            Debug.LogWarning("no averb : " + this, this);
            return;
        }

        // While the keyboard flag is set, as for the controller swapper, or without a keyboard
        // view, the gamepad glyph is always used.
        if (TiniesStatics.ks_keyboard || uiKeyboard == null)
        {
            uiGamepad?.set(averb);
            uiKeyboard?.DisappearInstantly();
            return;
        }

        // once there, means actual keyboard using, UI keyboard isn't null
        var currCtrlBlueprint = TiniesControllerSwapper.GetActiveController();
        // Without an active controller, both views keep their current glyphs.
        if (currCtrlBlueprint == null)
        {
            return;
        }

        // The matching view receives the verb and the other one is hidden, so only one glyph shows
        // at a time.
        if (currCtrlBlueprint.IsKeyboard)
        {
            uiKeyboard.set(averb);
            uiGamepad.DisappearInstantly();
        }
        else
        {
            uiGamepad.set(averb);
            uiKeyboard.DisappearInstantly();
        }
    }

    public override string ToString()
    {
        return "[" + averb?.Input + " locked?" + IsLocked() + "]";
    }

    [System.Serializable]
    public struct Frame
    {
        public UIComponentImage uiFrame;

        public Sprite lockedSprite;

        public Sprite unlockedSprite;
    }
}
