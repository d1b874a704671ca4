/*
 * Base screen that turns controller events into menu hooks. Joystick, d-pad, trigger and button
 * events arrive through the ISelectable methods and are gated by isInteractable. They are then
 * reduced to virtual hooks that subclasses override: inputVertical, inputHorizontal, inputStick,
 * the button handlers and reactTriggerBump. A no-input timer, set on creation and ticked in
 * updateVisible, blocks input for a while. Opening queues the screen for selection, and closing
 * unqueues it.
 */
using System.Collections;
using System.Collections.Generic;
using fwp.screens;
using fwp.verbosity;
using UnityEngine;

public class TiniesScreenInteractive : ScreenAnimated, ISelectableAbsorb, ISelectableJoy,
    ISelectableButton, ISelectableTrigger, ISelectableDpad
{

    /// <summary>
    /// Set by any press and cleared by any release in the base handlers, so it reflects the last
    /// button event, not whether some button is still held.
    /// </summary>
    private bool _buttonPressing;

    /// <summary>
    /// Trigger latches: each rise above 0.7 fires reactTriggerBump once, and the trigger re-arms
    /// only after the value drops back under 0.7.
    /// </summary>
    private bool triggerLeft, triggerRight;
    /// <summary>
    /// Time left before input is accepted; while it is above zero, isInteractable is false.
    /// </summary>
    private float _noInputTimer;

    /// <summary>
    /// Per-stick latch: true while the stick is back near center and may fire its next directional
    /// step.
    /// </summary>
    private bool _joyRNeutral = true;
    private bool _joyLNeutral = true;
    private float _joyDeadzone = .1f;
    public override bool isVerbose => base.isVerbose || Verbosity.isToggled(TerbositySection.menuing);
    protected virtual float GetNoInputTime() => .66f;

    /// <summary>
    /// Restarts the input block; a value of zero or less leaves input open and onNoInputUnlocked is
    /// not called.
    /// </summary>
    public void SetNoInputTime(float newTime)
    {
        _noInputTimer = newTime;
    }

    public virtual bool isAbsorb() => true;
    public bool IsSelectable()
    {
        return true;
    }

    
    public bool IsPressingAny()
    {
        return _buttonPressing;
    }
    
    protected override bool isOpenDuringSetup() => this.isDebugContext();

    public virtual bool isLockingPile() => true;

    public virtual void reactLocking()
    {
    }

    private string getTSIStamp()
    {
        return Time.frameCount.ToString() + "@<b>" + name + "</b>: ";
    }

    protected override void screenCreated()
    {
        base.screenCreated();
        _noInputTimer = GetNoInputTime();
        presences.Add(this);
    }

    protected override void onScreenDestruction()
    {
        base.onScreenDestruction();
        presences.Remove(this);
    }

    /// <summary>
    /// Shared by all instances: screens are added in screenCreated and removed in
    /// onScreenDestruction.
    /// </summary>
    public static List<TiniesScreenInteractive> presences = new();

    protected override void screenSetupDebug()
    {
        base.screenSetupDebug();
        TinyScreenLoading.lockRelease(this);
        verbose = true;
    }

    /// <summary>
    /// After the base check, waits in turn for the selector instance, engine startup to be idle, a
    /// save to exist and the loading screen to be ready.
    /// </summary>
    protected override IEnumerator delayEngineCheck()
    {
        yield return base.delayEngineCheck();
        yield return new WaitUntil(() => TinySelector.instance != null);
        yield return new WaitUntil(() => !EngineStartup.IsBusy);
        yield return new WaitUntil(() => SaveMgr.HasSave);
        yield return new WaitUntil(() => TinyScreenLoading.instance != null && TinyScreenLoading.instance.IsReady);
    }
    
    /* --- OVERRIDES */
    protected override void reactBeforeOpening()
    {
        base.reactBeforeOpening();
        setInteractable(false);
    }

    protected override void reactAfterOpening()
    {
        base.reactAfterOpening();
        giveInputFocus();
        setInteractable(true);
        CommonUiMgr.instance.onReevalUi();
    }

    protected void giveInputFocus()
    {
        if (TinySelector.instance == null)
        {
            Debug.LogError("can't, need tiny selector here");
            return;
        }

        log($"queue-ing for input");
        TinySelector.instance.queueSelection(this, true);
    }

    protected override void reactAfterClosing()
    {
        base.reactAfterClosing();
        TinySelector.instance.unqueueSelection(this);
        CommonUiMgr.instance.onReevalUi();
    }

    protected override void updateVisible()
    {
        base.updateVisible();
        updateNoInput();
    }

    /// <summary>
    /// Fires onNoInputUnlocked once, on the frame the timer crosses zero. At 60 fps, frames of
    /// about 0.0167 s use up the default 0.66 s after about 40 frames.
    /// </summary>
    private void updateNoInput()
    {
        if (_noInputTimer > 0)
        {
            _noInputTimer -= Time.deltaTime;
            if (_noInputTimer <= 0)
                onNoInputUnlocked();
        }
    }

    protected virtual void onNoInputUnlocked()
    {
        log($"noInput > RELEASE");
    }

    protected override bool isInteractable()
    {
        if (_noInputTimer > 0) return false;
        if (isClosing())
        {
            log($"can't input : is closing");
            return false;
        }

        if (!canvas.isVisible()) return false;
        if (!isOpened()) return false;
        return base.isInteractable();
    }

    /* --- TRIGGERS */
    
    public virtual void onTrigLeft(float value)
    {
        if (value > .7f && !triggerLeft)
        {
            triggerLeft = true;
            reactTriggerBump(triggerLeft, triggerRight);
        }
        else if (value < .7 && triggerLeft)
            triggerLeft = false;
    }

    public virtual void onTrigRight(float value)
    {
        if (value > .7f && !triggerRight)
        {
            triggerRight = true;
            reactTriggerBump(triggerLeft, triggerRight);
        }
        else if (value < .7 && triggerRight)
            triggerRight = false;
    }

    protected virtual void reactTriggerBump(bool left, bool right)
    {
        log($"trigger {left} <> {right}");
    }

    /* --- BUTTONS  */

    public bool onButton(InputButtons type, bool status)
    {
        if (!isInteractable()) return false;

        if (status && OnButtonPressed(type))
            return true;

        if (!status && OnButtonReleased(type))
            return true;

        return false;
    }

    /// <summary>
    /// The base handlers only log and update _buttonPressing and never consume the event; an
    /// override that skips base leaves that flag unchanged.
    /// </summary>
    protected virtual bool OnButtonPressed(InputButtons type)
    {
        log($"pressed<{type}>");
        _buttonPressing = true;
        return false;
    }

    protected virtual bool OnButtonReleased(InputButtons type)
    {
        log($"release<{type}>");

        _buttonPressing = false;
        return false;
    }

    /* --- D-PAD */
    public bool onDPad(InputDPad type, bool status)
    {
        if (!isInteractable()) return false;
        if (status)
        {
            if (dPadPressedMovement(type))
                return true;

            if (dPadPressed(type))
                return true;
        }
        else if (dpadReleased(type))
            return true;

        return false;
    }

    protected virtual bool dPadPressed(InputDPad type) => false;
    protected virtual bool dpadReleased(InputDPad type) => false;

    /// <summary>
    /// Maps the d-pad onto the left-stick hooks: east +1 and west -1 horizontally, north -1 and
    /// south +1 vertically, the same signs solveJoy produces. It returns false so dPadPressed still
    /// runs.
    /// </summary>
    protected virtual bool dPadPressedMovement(InputDPad type)
    {
        switch (type)
        {
            case InputDPad.DPAD_EAST:
                inputHorizontal(InputJoystickSide.LEFT, +1);
                break;
            case InputDPad.DPAD_NORTH:
                inputVertical(InputJoystickSide.LEFT, -1);
                break;
            case InputDPad.DPAD_WEST:
                inputHorizontal(InputJoystickSide.LEFT, -1);
                break;
            case InputDPad.DPAD_SOUTH:
                inputVertical(InputJoystickSide.LEFT, +1);
                break;
        }
        return false;
    }

    /* --- JOYSTICKS  */

    public void onJoyLeft(Vector2 value)
    {
        if (!isInteractable()) return;
        _joyLNeutral = solveJoy(InputJoystickSide.LEFT, value, _joyLNeutral);
    }

    public void onJoyRight(Vector2 value)
    {
        if (!isInteractable()) return;
        _joyRNeutral = solveJoy(InputJoystickSide.RIGHT, value, _joyRNeutral);
    }

    /// <summary>
    /// Returns the updated neutral latch. Every reading goes to inputStickRaw, and above 0.75
    /// magnitude inputStick gets the unit direction.
    /// </summary>
    private bool solveJoy(InputJoystickSide side, Vector2 value, bool neutral)
    {
        var mag = value.magnitude;
        if (mag < _joyDeadzone)
        {
            value = Vector2.zero;
        }

        inputStickRaw(side, value);
        // mag keeps the raw magnitude, so a reading zeroed by the deadzone, such as (0.05, 0.03)
        // at about 0.058, reaches neither branch; only an exactly zero reading sends Vector2.zero
        // to inputStick.
        if (mag > .75f)
        {
            inputStick(side, value.normalized);
        }
        else if (mag == 0)
        {
            inputStick(side, Vector2.zero);
        }

        var absx = Mathf.Abs(value.x);
        var absy = Mathf.Abs(value.y);

        // Steps fire only from neutral, with one axis above 0.75 and the other below 0.25. (0.8,
        // 0.1) gives horizontal +1, and (0.1, 0.9) gives vertical -1 since up maps to negative. A
        // diagonal such as (0.6, 0.6) fires nothing, and the latch re-arms once both axes are
        // under 0.25.
        if (neutral)
        {
            if (absy < .25f && absx > .75f)
            {
                inputHorizontal(side, (int)Mathf.Sign(value.x));
                neutral = false;
            }
            else if (absx < .25f && absy > .75f)
            {
                inputVertical(side, -(int)Mathf.Sign(value.y));
                neutral = false;
            }
        }
        else if (absx < .25f && absy < .25f)
            neutral = true;

        return neutral;
    }

    protected virtual void inputStick(InputJoystickSide joy, Vector2 direction)
    {
    }

    protected virtual void inputStickRaw(InputJoystickSide joy, Vector2 direction)
    {
    }

    protected virtual void inputVertical(InputJoystickSide joy, int direction)
    {
        log($"input.vertic:{joy}:{direction}");
    }

    protected virtual void inputHorizontal(InputJoystickSide joy, int direction)
    {
        log($"input.horizont:{joy}:{direction}");
    }

    /* ---
    
    --- LOGGING --- 
    
    ---*/
    protected void log(string msg, object target = null)
    {
        if (!isVerbose) return;
        if (target == null) target = this;
        Debug.Log($"{getTSIStamp()}{msg}", target as Object);
    }

    protected void logw(string msg, object target = null)
    {
        if (!isVerbose) return;
        if (target == null) target = this;
        Debug.LogWarning($"{getTSIStamp()}{msg}", target as Object);
    }

    [ContextMenu("log stringify")]
    void cmLogStringify()
    {
        Debug.Log($"{stringify()}", this);
    }

    public void onSelected()
    {
    }

    public void onUnselected()
    {
    }

}
