/*
 * Acts as the brain's state machine: it holds one current MachinaState plus an optional
 * MachinaMetaRoutine and forwards frame updates, selection and stick, dpad and button input to
 * them. On each state change it freezes every KappaAction kappa so the entered state starts from a
 * clean set. State objects are created once per type and cached, and three save slots let callers
 * store a state and return to it. Public SetState also disposes the running routine, while the
 * internal setters used by states and routines leave it running.
 */
using System;
using System.Collections.Generic;
using fwp.industries.facebook;
using UnityEngine;

public class KappaController : KappaBase, ISelectable, ISelectableJoy, ISelectableDpad, ISelectableButton {
    private MachinaMetaRoutine routine;
    private MachinaState state;
    /// <summary>
    /// Slot 2 serves the public save and restore methods; other callers pick theirs through
    /// KappaControllerObject.GetSlot, with 1 for meta routines. A slot outside 0 to 2 throws.
    /// </summary>
    private MachinaState[] savedStates;
    /// <summary>
    /// One instance per state type, so a state keeps its fields between visits.
    /// </summary>
    private Dictionary<Type, MachinaState> cachedStates;


    public override void EarlyInit() {
        base.EarlyInit();
        savedStates = new MachinaState[3];
        cachedStates = new Dictionary<Type, MachinaState>();
    }

    /// <summary>
    /// Disposes the routine and exits the current state, leaving the controller with no state.
    /// </summary>
    public override void dematerialize() {
        base.dematerialize();
        SetMetaRoutine(null);
        InternalSetState((MachinaState) null);
    }

#region State Management

    public void SaveCurrentState() {
        SaveCurrentState(2);
    }

    internal void SaveCurrentState(int slot) {
        SaveState(state, slot);
    }

    public void SaveState(MachinaState state) {
        SaveState(state, 2);
    }

    internal void SaveState(MachinaState state, int slot) {
        savedStates[slot] = state;
    }

    public void GoBackToSavedState() {
        GoBackToSavedState(2);
    }

    internal void GoBackToSavedState(int slot) {
        InternalSetState(savedStates[slot]);
    }

    public bool IsAtState<T>() where T : MachinaState {
        return state?.GetType() == typeof(T);
    }

    public Type GetCurrentStateType() {
        return state?.GetType();
    }

    public void SetState<T>() where T : MachinaState, new() {
        SetState<T>(true);
    }

    public void SetState<T>(bool cleanUpRoutine) where T : MachinaState, new() {
        SetState(GetStateOfType<T>(), cleanUpRoutine);
    }

    public void SetState(MachinaState state) {
        SetState(state, true);
    }

    public void SetState(MachinaState state, bool cleanUpRoutine) {
        if (cleanUpRoutine) {
            SetMetaRoutine(null);
        }

        InternalSetState(state);
    }

    /// <summary>
    /// Disposes the previous routine before installing the new one; passing null just stops it.
    /// </summary>
    public void SetMetaRoutine(MachinaMetaRoutine routine) {
        this.routine?.Dispose();
        this.routine = routine;
        this.routine?.SetController(this);
        this.routine?.OnStart();
    }

    internal void InternalSetState<T>() where T : MachinaState, new() {
        InternalSetState<T>(InputButtons.NONE);
    }

    internal void InternalSetState<T>(InputButtons buttonDownEventToTransmit) where T : MachinaState, new() {
        SetState(GetStateOfType<T>(), buttonDownEventToTransmit);
    }

    internal void InternalSetState(MachinaState state) {
        SetState(state, InputButtons.NONE);
    }

    private void
        SetState(MachinaState state,
            InputButtons buttonDownEventToTransmit)
    {
        // Same type counts as same state even for different instances, so setting the current type
        // again does nothing; ReenterState reruns OnExit and OnEnter instead.
        if (AreSameStates(this.state, state)) {
            return;
        }

        Type previousState = this.state?.GetType();
        // Order: exit the old state, freeze all actions, switch, enter, notify listeners with the
        // old and new types, pass on a pending button press, then replay the sticks.
        this.state?.OnExit();
        DeactivateKappaActions();
        this.state = state;
        this.state?.SetController(this);
        this.state?.OnEnter();
        onStateChanged?.Invoke(previousState, this.state?.GetType());

        if (buttonDownEventToTransmit != InputButtons.NONE) {
            this.state?.OnButtonDownFromPreviousState(buttonDownEventToTransmit);
        }

        ForceJoyAndTriggerRefresh();
    }

    /// <summary>
    /// Exits and enters the current state again, so that its states fetch the brain's kappas anew.
    /// </summary>
    public void ReenterState() {
        state?.OnExit();
        DeactivateKappaActions();
        state?.OnEnter();
        ForceJoyAndTriggerRefresh();
    }

    public T GetStateOfType<T>() where T : MachinaState, new() {
        Type type = typeof(T);
        if (!cachedStates.TryGetValue(type, out MachinaState state)) {
            state = new T();
            cachedStates.Add(type, state);
        }

        return (T) state;
    }

    private bool AreSameStates(MachinaState a, MachinaState b) {
        return a != null && b != null && (a.GetType() == b.GetType());
    }

    /// <summary>
    /// Passes the controller as the freeze owner, the same owner KappaControllerObject.Activate
    /// uses to unfreeze.
    /// </summary>
    private void DeactivateKappaActions() {
        foreach (KappaAction kappaAction in brain.GetCapacitiesOfType<KappaAction>()) {
            kappaAction.freeze(this);
        }
    }

    /// <summary>
    /// Only the brain the selector currently controls is refreshed; held stick values are replayed
    /// so a new state reacts without waiting for the stick to move.
    /// </summary>
    private void ForceJoyAndTriggerRefresh() {
        if (TinySelector.instance == null) {
            return;
        }

        if (!TinySelector.instance.isCurrentControllable(brain)) {
            return;
        }

        InputControllerState inputs = TinySelector.instance.getControls();
        ((ISelectableJoy) this).onJoyLeft(inputs.leftJoy);
        ((ISelectableJoy) this).onJoyRight(inputs.rightJoy);
    }

#endregion

    public event Action<Type, Type> onStateChanged;

    // ISelectable capabilities
    void ISelectable.onSelected() {
        state?.OnSelection();
        ForceJoyAndTriggerRefresh();
    }

    void ISelectable.onUnselected() {
        state?.OnDeselection();
    }

    bool ISelectable.IsSelectable() {
        return true;
    }

    public override void updateKappa(float dt) {
        base.updateKappa(dt);
        // The routine is updated before the state each frame.
        routine?.UpdateRoutine(dt);
        state?.UpdateMasta(dt);
    }

    public override void updateFixedKappa(float fdt) {
        base.updateFixedKappa(fdt);
        state?.FixedUpdateMasta(fdt);
    }

    void ISelectableJoy.onJoyLeft(Vector2 value) {
        state?.OnJoyLeft(value);
        state?.OnHorizontalJoyLeft(value.x);
        state?.OnVerticalJoyLeft(value.y);
    }

    void ISelectableJoy.onJoyRight(Vector2 value) {
        state?.OnJoyRight(value);
    }

    /// <summary>
    /// Returns whether the state handled the event, which BrainBase uses to stop offering it to
    /// other kappas.
    /// </summary>
    bool ISelectableDpad.onDPad(InputDPad dPadType, bool isDown) {
        if (state == null) {
            return false;
        }

        return isDown ? state.OnDPadDown(dPadType) : state.OnDPadUp(dPadType);
    }

    bool ISelectableButton.onButton(InputButtons buttonType, bool isDown) {
        if (state == null) {
            return false;
        }

        return isDown ? state.OnButtonDown(buttonType) : state.OnButtonUp(buttonType);
    }

    public override string stringify() {
        return base.stringify() + "\nstate : " + (state?.GetType().Name ?? "None");
    }
}
