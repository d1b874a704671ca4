/*
 * Chooses which of three movement capacities drives the brain horizontally: general movement,
 * swimming or umbrella. The choice follows fluid submergence, grounded state and umbrella
 * deployment. FixedUpdate runs a small state machine, and each switch freezes the other
 * capacities, unfreezes the chosen one and hands over its speed factor. MoveAccordingTo, Stop and
 * the speed-factor calls reach only the selected capacity, while StopAll stops all three. Init
 * must be called before use, since it sets the state to OnGround and selects the movement
 * capacity.
 */
using UnityEngine;

public class HorizontalMover {

    /// <summary>
    /// Capacities are fetched once in the constructor, and any of the three movement capacities may
    /// be missing, so each use of them goes through ?..
    /// </summary>
    private KappaController controller;
    private KappaSubmergenceInfo submergenceInfo;
    private KappaCollisionInfo collisionInfo;
    private KappaToMove kappaToMove;
    private KappaToSwim kappaToSwim;
    private KappaToUseUmbrella kappaToUseUmbrella;
    /// <summary>
    /// The capacity that receives movement commands; it is null before Init or when the selected
    /// capacity is missing.
    /// </summary>
    private IKappaToMove kappaToUse;
    private State state;

    public HorizontalMover(BrainBase brainToMove) {
        this.controller = brainToMove.GetConcreteCapacityOfType<KappaController>();
        this.submergenceInfo = brainToMove.GetConcreteCapacityOfType<KappaSubmergenceInfo>();
        this.collisionInfo = brainToMove.GetConcreteCapacityOfType<KappaCollisionInfo>();
        this.kappaToMove = brainToMove.GetConcreteCapacityOfType<KappaToMove>();
        this.kappaToSwim = brainToMove.GetConcreteCapacityOfType<KappaToSwim>();
        this.kappaToUseUmbrella = brainToMove.GetConcreteCapacityOfType<KappaToUseUmbrella>();
    }

    public void Init() {
        // Cleared first so that SelectKappaToMove has no previous capacity to take a speed factor
        // from.
        this.kappaToUse = null;
        this.state = State.OnGround;
        this.SelectKappaToMove();
    }

    public void MoveAccordingTo(float motion) {
        kappaToUse?.MoveAccordingTo(motion);
    }

    public void Stop() {
        kappaToUse?.Stop();
    }

    public void StopAll() {
        this.kappaToMove?.Stop();
        this.kappaToSwim?.Stop();
        this.kappaToUseUmbrella?.Stop();
    }

    public void ResetToDefault() {
        this.SelectKappaToMove();
    }

    public void SetSpeedFactor(float factor) {
        this.kappaToUse?.SetSpeedFactor(factor);
    }

    public float GetSpeedFactor() {
        // -1 means no capacity is selected.
        return this.kappaToUse?.GetSpeedFactor() ?? -1;
    }

    public void FixedUpdate(float fdt) {
        this.HandleTransitions();
    }

    /// <summary>
    /// Each branch tests fluid first, so submergence wins over midair and umbrella. At most one
    /// switch happens per fixed step, so OnGround reaches InMidairUsingUmbrella through InMidair
    /// over two steps.
    /// </summary>
    private void HandleTransitions() {
        switch (this.state) {
            case State.OnGround:
                if (this.IsInFluid()) this.SwitchState(State.InFluid);
                else if (this.IsInMidair()) this.SwitchState(State.InMidair);
                break;
            case State.InMidair:
                if (this.IsInFluid()) this.SwitchState(State.InFluid);
                else if (!this.IsInMidair()) this.SwitchState(State.OnGround);
                else if (this.IsUsingUmbrella()) this.SwitchState(State.InMidairUsingUmbrella);
                break;
            case State.InMidairUsingUmbrella:
                if (this.IsInFluid()) this.SwitchState(State.InFluid);
                else if (!this.IsInMidair()) this.SwitchState(State.OnGround);
                else if (!this.IsUsingUmbrella()) this.SwitchState(State.InMidair);
                break;
            case State.InFluid:
                // Leaving fluid always goes to OnGround; if the brain is airborne, the next step
                // moves it on to InMidair.
                if (!this.IsInFluid()) this.SwitchState(State.OnGround);
                break;
            default:
                return;
        }
    }

    private void SwitchState(State newState) {
        switch (newState) {
            case State.OnGround: this.SelectKappaToMove(); break;
            case State.InMidair: this.SelectKappaToMove(); break;
            case State.InMidairUsingUmbrella: this.SelectKappaToUseUmbrella(); break;
            case State.InFluid: this.SelectKappaToSwim(); break;
        }
        // The state is recorded after the capacity swap, so the handover always reads the outgoing
        // capacity through kappaToUse.
        this.state = newState;
    }

    private bool IsInFluid() {
        return this.submergenceInfo?.IsInFluid() ?? false;
    }

    private bool IsInMidair() {
        // Returns false when collisionInfo is missing, because null == false is false, so such a
        // brain counts as grounded.
        return  this.collisionInfo?.IsGrounded() == false;
    }

    private bool IsUsingUmbrella() {
        return this.kappaToUseUmbrella?.UmbrellaIsDeployed() ?? false;
    }

    private void SelectKappaToSwim() {
        // Speed-factor handover: the incoming capacity inherits the outgoing one's factor, and the
        // outgoing one goes back to 1. For example, factor 2 on movement becomes 2 on swimming and
        // 1 on movement.
        if (kappaToUse != null) {
            this.kappaToSwim?.SetSpeedFactor(this.kappaToUse.GetSpeedFactor());
            this.kappaToUse.SetSpeedFactor(1);
        }
        // The other capacities are frozen before the chosen one is unfrozen.
        this.kappaToMove?.freeze(this.controller);
        this.kappaToUseUmbrella?.freeze(this.controller);
        this.kappaToSwim?.unfreeze(this.controller);
        this.kappaToSwim?.SetSwimmingModeActive(true);
        this.kappaToUse = kappaToSwim;
    }

    private void SelectKappaToMove() {
        if (kappaToUse != null) {
            this.kappaToMove?.SetSpeedFactor(this.kappaToUse.GetSpeedFactor());
            this.kappaToUse.SetSpeedFactor(1);
        }
        this.kappaToSwim?.freeze(this.controller);
        // Swimming mode is switched off whenever a capacity other than swimming is selected.
        this.kappaToSwim?.SetSwimmingModeActive(false);
        this.kappaToUseUmbrella?.freeze(this.controller);
        this.kappaToMove?.unfreeze(this.controller);
        this.kappaToUse = kappaToMove;
    }

    private void SelectKappaToUseUmbrella() {
        if (kappaToUse != null) {
            this.kappaToUseUmbrella?.SetSpeedFactor(this.kappaToUse.GetSpeedFactor());
            this.kappaToUse.SetSpeedFactor(1);
        }
        this.kappaToSwim?.freeze(this.controller);
        this.kappaToSwim?.SetSwimmingModeActive(false);
        this.kappaToMove?.freeze(this.controller);
        this.kappaToUseUmbrella?.unfreeze(this.controller);
        this.kappaToUse = kappaToUseUmbrella;
    }

    private enum State {
        OnGround,
        InMidair,
        InMidairUsingUmbrella,
        InFluid
    }
}
