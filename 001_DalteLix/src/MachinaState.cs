/*
 * One state of a controller's machine, bound to slot 0. It fetches its kappas through the Init
 * helpers, records the latest left and right stick values, and exposes input hooks that subclasses
 * override. The button and d-pad hooks return whether the input was handled.
 */
using UnityEngine;

public abstract class MachinaState : KappaControllerObject
{

    protected Vector2 joyLeftValue { get; private set; }

    protected Vector2 joyRightValue { get; private set; }


    protected override sealed int GetSlot()
    {
        return 0;
    }

    /// <summary>
    /// Fetches only when the reference is null, so repeat calls reuse it; activation happens on
    /// every call unless activate is false.
    /// </summary>
    protected void InitAction<T>(ref T kappaAction, bool activate = true)
       where T : KappaAction
    {
        if (kappaAction == null)
        {
            kappaAction = GetKappaAction<T>();
        }
        if (activate)
            Activate(kappaAction);
    }

    protected void InitProvider<T>(ref T kappaInfoProvider)
        where T : KappaInfoProvider
    {
        if (kappaInfoProvider == null)
        {
            kappaInfoProvider = GetKappaInfoProvider<T>();
        }
    }

    protected void InitPublisher<T>(ref T kappaEventPublisher)
      where T : KappaEventPublisher
    {
        if (kappaEventPublisher == null)
        {
            kappaEventPublisher = GetKappaEventPublisher<T>();
        }
    }

    public virtual void OnEnter()
    {
        // Clears the stick values so input from a previous state does not carry over.
        joyLeftValue = joyRightValue = Vector2.zero;
    }
    public virtual void OnExit() { }

    public virtual void OnSelection() { }
    public virtual void OnDeselection() { }

    public virtual void UpdateMasta(float dt) { }
    public virtual void FixedUpdateMasta(float fdt) { }

    public virtual void OnJoyLeft(Vector2 value)
    {
        joyLeftValue = value;
    }

    public virtual void OnJoyRight(Vector2 value)
    {
        joyRightValue = value;
    }

    public virtual void OnHorizontalJoyLeft(float value) { }
    public virtual void OnVerticalJoyLeft(float value) { }
    public virtual bool OnDPadDown(InputDPad dPadType) { return false; }
    public virtual bool OnDPadUp(InputDPad dPadType) { return false; }
    public virtual void OnButtonDownFromPreviousState(InputButtons buttonType) { }
    public virtual bool OnButtonDown(InputButtons buttonType) { return false; }
    public virtual bool OnButtonUp(InputButtons buttonType) { return false; }
    protected bool JoyLeftIsDown()
    {
        // Thresholds: y at or below -0.9 counts as down, y at or above 0.9 as up, and a magnitude
        // under 0.1 as inactive; y = 0.5 is none of these.
        return joyLeftValue.y <= -0.9f;
    }

    protected bool JoyLeftIsUp()
    {
        return joyLeftValue.y >= 0.9f;
    }

    protected bool VerticalJoyLeftIsInactive()
    {
        return Mathf.Abs(joyLeftValue.y) < 0.1f;
    }
}
