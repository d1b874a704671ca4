/*
 * Runs one subscreen of an overlay. It shows and hides itself through its Canvas and CanvasGroup,
 * owns a footer of input prompts, and acts as the mediator its children notify. Selecting or
 * showing it refreshes the footer bar, so by default only its own close, validate and nav prompts
 * appear. Input entry points pass only while it is visible and selected. The default button
 * handling checks the validate prompt, then the close prompt; closing deselects, hides and sends
 * the close event. Subclasses override GetInputs, reactNotif, the input hooks and
 * doSwapControllerIcons, which is empty here.
 */
using Cysharp.Threading.Tasks;
using DalteLix.UIComponent;
using UnityEngine;
using fwp.localizator;

public class UIOverlaySubscreen : UIComponentComposite, IUIComponentMediator, TiniesControllerSwapper.iControllerSwapper
{
    private Canvas canvas;
    private CanvasGroup canvasGroup;

    public bool mustCenterOnBoot = true;

    [Header("Inputs")]
    [SerializeField]
    protected InputFooter footer;

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.menuing);
    }

    public UIComponentControllerInputBar FooterBar
    {
        get { return footer.bar; }
    }

    public OverlayMediator Overlay
    {
        // Looked up in the parents on every access.
        get { return GetComponentInParent<OverlayMediator>(); }
    }

    public virtual void doSwapControllerIcons()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        TiniesControllerSwapper.subReact(this, true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        TiniesControllerSwapper.subReact(this, false);
    }

    public override void Init()
    {
        if (mustCenterOnBoot)
        {
            transform.localPosition = Vector2.zero;
        }

        footer.bar?.Init();

        canvas = GetComponent<Canvas>();
        canvasGroup = GetComponent<CanvasGroup>();

        // With neither component, the canvas steps in AppearInstantly and DisappearInstantly are
        // skipped; Init still carries on.
        if (canvas == null && canvasGroup == null)
        {
            Debug.LogError("can't toggle this uicomposite ; need CANVAS or GROUP", this);
        }

        doSwapControllerIcons();

        base.Init();
    }

    public override void Select()
    {
        base.Select();

        footerRefresh();
    }

    protected virtual UIComponentControllerInput[] GetInputs()
    {
        return footer.fetch();
    }

    protected void footerRefresh()
    {
        var result = GetInputs();
        if (result == null)
        {
            Debug.LogError("subscreen.footer.refresh\tgetinputs returned null ?");
            return;
        }

        // Null entries are reported only when input logging is on; FilterButtons skips them either
        // way.
        if (Terbosity.Input)
        {
            foreach (var i in result)
            {
                if (i == null)
                {
                    TiniesCoreLogs.logInte("null element in inputs for subscreen:" + this.name, this);
                }
            }
        }

        if (footer.bar != null)
        {
            footer.bar.FilterButtons(result);
            footer.bar.AppearInstantly();
        }
    }

    public override void AppearInstantly()
    {
        base.AppearInstantly();
        if (canvas != null)
        {
            canvas.enabled = true;
        }
        if (canvasGroup != null)
        {
            canvasGroup.enabled = true;
            // Full alpha and interactable undo what DisappearInstantly set.
            canvasGroup.alpha = 1f;
            canvasGroup.interactable = true;
        }

        // Refreshing after the canvas is shown brings the footer bar back with this subscreen's
        // prompts.
        footerRefresh();
    }

    public override void DisappearInstantly()
    {
        base.DisappearInstantly();
        if (canvas != null)
        {
            canvas.enabled = false;
        }
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 0f;
            canvasGroup.interactable = false;
            // The group is left enabled because a disabled CanvasGroup no longer applies its
            // alpha, which would make the subscreen visible again.
            canvasGroup.enabled = true;
        }
        footer.bar?.DisappearInstantly();
    }

    public void Notify(UIComponent sender, string eventName)
    {
        // Events from children of an unselected subscreen are dropped without being passed up.
        if (!Selected)
        {
            return;
        }

        switch (eventName)
        {
            case "input-changed":
                footerRefresh();
                return;
            case "HideAndLock":
                Overlay.canvas.toggleVisible(false);
                return;
        }

        // Events the subclass does not handle are logged and sent on to this subscreen's own
        // mediator.
        if (!reactNotif(sender, eventName))
        {
            Debug.LogWarning("/! subscreen:" + this.name + " <color=orange>didn't react to notif</color> : " + eventName, this);
            // inherit
            SendNotification(eventName);
        }
    }

    protected virtual bool reactNotif(UIComponent sender, string eventName)
    {
        return false;
    }

    public virtual bool CanInput()
    {
        if (!IsVisible())
            return false;
        if (!Selected)
        {
            return false;
        }
        return true;
    }

    public bool processButtonRelease(InputButtons button)
    {
        if (!CanInput())
            return false;
        if (processButtonReleased(button))
        {
            return true;
        }
        return false;
    }

    protected virtual bool processButtonReleased(InputButtons button)
    {
        // The validate check comes first; with the default onInputValidation returning false, a
        // button matching both prompts falls through to close. IsButton is false for a missing,
        // locked or hidden prompt.
        if (UIComponentControllerInputBar.IsButton(button, footer.valid) && onInputValidation())
        {
            return true;
        }
        if (UIComponentControllerInputBar.IsButton(button, footer.close) && onInputClose())
        {
            return true;
        }
        return false;
    }

    protected virtual string GetCloseEvent()
    {
        return "SubClose";
    }

    protected virtual bool onInputClose()
    {
        doClose();
        return true;
    }

    protected virtual void doClose()
    {
        // The close event goes out last, after both Deselect and Disappear.
        Deselect();
        Disappear();

        var closeEvent = GetCloseEvent();
        SendNotification(closeEvent);
    }

    protected virtual bool onInputValidation()
    {
        return false;
    }

    public virtual bool processDpad(InputDPad dpad, bool status)
    {
        // The base versions only apply the CanInput gate and report the input as not handled.
        if (!CanInput()) return false;
        return false;
    }

    public virtual bool processInputHorizontal(InputJoystickSide joy, int direction)
    {
        if (!CanInput())
            return false;
        return false;
    }

    public virtual bool processInputVertical(InputJoystickSide joy, int direction)
    {
        if (!CanInput())
            return false;
        return false;
    }

    public virtual bool processInputStick(InputJoystickSide joy, Vector2 direction)
    {
        if (!CanInput())
            return false;
        return false;
    }

    public virtual void processTriggerBump(bool left, bool right)
    {
    }

    [System.Serializable]
    public struct InputFooter
    {
        public UIComponentControllerInputBar bar;

        public UIComponentControllerInput close;

        public UIComponentControllerInput valid;

        public UIComponentControllerInput nav;

        public UIComponentControllerInput[] fetch()
        {
            // Prompts are listed as close, valid, nav, with missing ones left out. If all are
            // missing the array is empty, which hides every prompt of the bar.
            var list = new System.Collections.Generic.List<UIComponentControllerInput>();
            if (close != null)
            {
                list.Add(close);
            }
            if (valid != null)
            {
                list.Add(valid);
            }
            if (nav != null)
            {
                list.Add(nav);
            }
            return list.ToArray();
        }
    }
}
