/*
 * Base for objects a KappaController owns, such as meta routines. Once SetController has run, they
 * reach the brain and its kappas through it, freeze or unfreeze actions under the controller's
 * ownership, and switch or save controller states in the save slot their subclass picks.
 */
using System;
using System.Collections.ObjectModel;
using UnityEngine;

public abstract class KappaControllerObject {
    private KappaController controller;

    protected UnityEngine.Transform brainTransform => brain?.transform;

    /// <summary>
    /// Null until SetController runs; until then every helper below returns null or does nothing.
    /// </summary>
    protected BrainBase brain => controller?.brain;

    /// <summary>
    /// Index into the controller's three save slots, so 0 to 2.
    /// </summary>
    protected abstract int GetSlot();

    // --- Setup ---

    public virtual void SetController(KappaController controller) {
        if (controller == null) {
            throw new Exception("Controller can't be null");
        }

        this.controller = controller;
    }

    // --- Utils ---

    protected void Activate(KappaAction action) {
        action?.unfreeze(controller);
    }

    protected void Deactivate(KappaAction action) {
        action?.freeze(controller);
    }

    protected ReadOnlyCollection<T> GetKappasOfType<T>() where T : class {
        return controller?.brain.GetCapacitiesOfType<T>();
    }

    protected T GetKappaAction<T>() where T : KappaAction {
        return controller?.brain.GetCapacityOfType<T>();
    }

    protected T GetKappaInfoProvider<T>() where T : KappaInfoProvider {
        return controller?.brain.GetCapacityOfType<T>();
    }

    protected T GetKappaEventPublisher<T>() where T : KappaEventPublisher {
        return controller?.brain.GetCapacityOfType<T>();
    }

    protected void SaveControllerState(MachinaState state) {
        controller?.SaveState(state, GetSlot());
    }

    protected void SaveControllerCurrentState() {
        controller?.SaveCurrentState(GetSlot());
    }

    protected void GoBackToSavedControllerState() {
        controller?.GoBackToSavedState(GetSlot());
    }

    /// <summary>
    /// Goes through the internal setter, so the controller's running meta routine is not disposed.
    /// </summary>
    protected void SetControllerState<T>() where T : MachinaState, new() {
        controller?.InternalSetState<T>();
    }

    protected void SetControllerState<T>(InputButtons buttonDownEventToTransmit) where T : MachinaState, new() {
        controller?.InternalSetState<T>(buttonDownEventToTransmit);
    }

    protected void SetControllerState(MachinaState state) {
        controller?.InternalSetState(state);
    }

    protected T GetControllerStateOfType<T>() where T : MachinaState, new() {
        return controller?.GetStateOfType<T>();
    }

    // --- Unity Events ---

    public virtual void OnDrawGizmosSelected() {
    }
}
