/*
 * A modal prompt window with two modes. It either waits for a single confirmation or asks a yes/no
 * question, and it hands the answer to the caller's callback. OpenValid and OpenQuestion set the
 * mode, the callback and an inactivity delay, then Open shows the window, opts into periodic
 * updates through reactOpen and queues the window with TinySelector. While the delay is positive,
 * optiUpdate counts it down, the footer inputs stay hidden and onButton ignores presses. When the
 * delay expires the footer appears. Close invokes the callback, stops the updates, unqueues the
 * selection and hides the window; hiding also drops the callback.
 */
using System;

using FMODUnity;

using DalteLix.UIComponent;

using TMPro;

using UnityEngine;
using UnityEngine.UI;
using fwp.verbosity;

public abstract class InfoWindow : TinyObjectUiCanvas, ISelectableAbsorb
{
    [Serializable]
    public class PromptLocalized
    {
        public TextMeshProUGUI field;
        [Localization(TiniesLanguages.SheetIdentity.ui)]
        public string locaUid;

        /// <summary>
        /// Entries with no localization key are skipped, so their field keeps whatever text it
        /// already holds.
        /// </summary>
        public void refreshLocalization()
        {
            if (string.IsNullOrEmpty(locaUid)) return;
            field.SetText(TiniesLocalizationQuery.extractParsed(locaUid));
        }
    }

    private Action<bool> cbResponse;

    [Header("tt les champs de la window qui doivent etre update/localized")]
    public PromptLocalized[] prompts;
    /// <summary>
    /// Reads the first entry, so prompts must hold at least one element before SetPrompt or
    /// anything else uses Prompt.
    /// </summary>
    public TextMeshProUGUI Prompt => prompts[0].field;
    public UnityEngine.UI.Image Content;
    public TextMeshProUGUI selectOk, selectNok;

    public enum Mode : int
    {
        Continue = 0,
        YesNo = 1
    }

    private Mode mode;

    [Header("prompt inputs")]
    public UIComponentControllerInput inputOk;
    public UIComponentControllerInput inputNOk;

    /// <summary>
    /// Seconds left before input is accepted. A value of zero or less means presses are handled at
    /// once, and OpenQuestion sets -1 for that reason.
    /// </summary>
    private float inactivityTimer;

    protected override bool isVerbose() => base.isVerbose() || fwp.verbosity.Verbosity.isToggled(VerbosityUnity.InfoWindow);

    public bool isAbsorb() => true;
    public bool IsSelectable() => true;
    void ISelectable.onSelected() { }

    public void onUnselected()
    {
    }

    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        if (prompts.Length > 0)
        {
            foreach(PromptLocalized pro in prompts)
            {
                pro.refreshLocalization();
            }
        }
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();

        inputOk?.Init();
        inputNOk?.Init();
    }

    InfoWindow Open()
    {
        show();
        reactOpen();

        TinySelector.instance.queueSelection(this);
        return this;
    }

    protected virtual uint OptInIntervalOnOpen() => 1;
    protected virtual void reactOpen()
    {
        // A subclass chooses the update interval, but a pending countdown forces it to 1. For
        // example, UiHintGamepadReconnect returns 30, yet an OpenValid with the default 1 second
        // still gets interval 1. A rate of 0 skips the opt-in.
        uint rate = OptInIntervalOnOpen();
        if (inactivityTimer > 0) rate = 1;
        if (rate >= 1) optin_update(rate);
    }

    protected override void optiUpdate()
    {
        base.optiUpdate();
        if (inactivityTimer > 0)
        {
            inactivityTimer -= Time.deltaTime;
            // The footer is revealed only once, on the tick where the timer reaches zero or below.
            if (inactivityTimer <= 0)
            {
                setFooterVisibility(true);
            }
        }
    }

    protected void setFooterVisibility(bool visib)
    {
        if (!visib)
        {
            inputOk?.DisappearInstantly();
            inputNOk?.DisappearInstantly(); 
        }
        else
        {
            // The decline input appears only in yes/no mode, while the confirm input appears in
            // both modes.
            if (mode == Mode.YesNo) inputNOk?.AppearInstantly();
            inputOk?.AppearInstantly();
        }
    }

    public InfoWindow OpenValid(Action onValid, float inactivity = 1f)
    {
        // The plain Action is wrapped as Action<bool> and its argument ignored, so Close can call
        // either mode's callback the same way.
        cbResponse = (valid) => onValid?.Invoke();
        mode = Mode.Continue;
        inactivityTimer = inactivity;
        // With the default delay of 1 the footer starts hidden and optiUpdate reveals it later. A
        // delay of 0 or less shows it immediately.
        setFooterVisibility(inactivityTimer <= 0);

        return Open();
    }

    public InfoWindow OpenQuestion(Action<bool> onAnswer)
    {
        cbResponse = onAnswer;
        mode = Mode.YesNo;
        // A negative timer means no delay: the footer shows at once and onButton accepts the first
        // press.
        inactivityTimer = -1f;
        setFooterVisibility(inactivityTimer <= 0);

        return Open();
    }

    protected void applyLocalization()
    {
        foreach (PromptLocalized pro in prompts)
        {
            pro.refreshLocalization();
        }
    }

    public InfoWindow SetPrompt(string text)
    {
        Prompt.SetText(text);
        return this;
    }

    public InfoWindow SetButtonLabels(string ok, string nok)
    {
        // A null or empty label becomes empty text instead of being left unchanged.
        if (selectOk != null) selectOk.SetText(string.IsNullOrEmpty(ok) ? string.Empty : ok);
        if (selectNok != null) selectNok.SetText(string.IsNullOrEmpty(nok) ? string.Empty : nok);
        return this;
    }

    public bool onButton(InputButtons type, bool status)
    {
        // Only calls with status false are handled; a true status returns false without touching
        // the window.
        if (status) return false;
        if (inactivityTimer > 0)
        {
            Debug.LogWarning("inactivity: " + inactivityTimer, this);
            return false;
        }

        // A return of true marks the press as consumed by this window, and without inputOk no
        // press is ever consumed.
        if (inputOk != null)
        {
            switch (mode)
            {
                case Mode.Continue:
                    if (inputOk.CanProcessButton(type))
                    {
                        Close();
                        return true;
                    }
                    break;

                case Mode.YesNo:
                    if (inputOk.CanProcessButton(type))
                    {
                        Close(true);
                        return true;
                    }
                    if (inputNOk.CanProcessButton(type))
                    {
                        Close(false);
                        return true;
                    }
                    break;
            }
        }

        return false;
    }

    protected override void applyVisiblity(bool visible)
    {
        base.applyVisiblity(visible);
        if (!visible)
        {
            // Dropping the callback on hide means a later Close without a fresh Open* call invokes
            // nothing.
            cbResponse = null;
        }
    }

    /// <summary>
    /// Continue always passes true. YesNo reads answer.Value, so in that mode the caller must pass
    /// a non-null answer, as onButton does.
    /// </summary>
    void Close(bool? answer = null)
    {
        switch (mode)
        {
            case Mode.Continue:
                cbResponse?.Invoke(true);
                break;

            case Mode.YesNo:
                cbResponse?.Invoke(answer.Value);
                break;

            default:
                Debug.LogWarning("no callback response");
                break;
        }
        // The callback runs before reactClose, unqueueing and hiding, so it is invoked while the
        // window is still queued in TinySelector.
        reactClose();

        TinySelector.instance.unqueueSelection(this);
        hide();
    }

    protected virtual void reactClose()
    {
        // Undoes the optin_update made in reactOpen.
        optout_update();
    }
}
