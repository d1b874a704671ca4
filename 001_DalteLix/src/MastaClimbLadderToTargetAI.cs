/*
 * Controller state that climbs a grabbed ladder toward a target, reading positions through a
 * TargetInformationGiver that queries this object as IMastaTargeter. When the climb capacity is
 * present, OnEnter grabs an available ladder and goes back to the saved controller state if none
 * was grabbed. Each update then either leaves the ladder with a forced jump, stops at a ladder
 * end, or climbs up, down or holds. Climb speed grows with the gap between the vertical distance
 * and 2.2.
 */
using UnityEngine;
using System;

/// <summary>
/// Il faut une échelle standard grimpable, et une cible à atteindre
/// </summary>
public class MastaClimbLadderToTargetAI : MachinaState, IMastaTargeter {
    private Transform _transform;
    /// <summary>
    /// The vertical gap at which the brain is level enough with the target to step off sideways.
    /// </summary>
    private float VERTICAL_DISTANCE_FROM_WHICH_TO_CLIMB = 2.2f; //une distance vers le haut de trop peut emmener Masta ou le joueur trop haut et annuler le déplacement voulu avec l’échelle.
    private KappaEnvironmentInfo environment;
    private KappaToClimb kappaToClimb;
    private KappaToJump kappaToJump;
    private bool enteredFromUnderTarget;
    /// <summary>
    /// Built with this object as targeter, so it always reads the current target and _transform.
    /// </summary>
    private TargetInformationGiver targetInfo;
    private Action onDestinationReached;

    public Transform target { get; set; }

    public Transform transform {
        get {
            return this._transform;
        }
    }

    public MastaClimbLadderToTargetAI() {
        this.targetInfo = new TargetInformationGiver(this);
    }

    public override void OnEnter() {
        base.OnEnter();
        this.InitProvider(ref environment);
        this.InitAction(ref kappaToClimb);
        this.InitAction(ref kappaToJump);
        this._transform = brainTransform;
        // Sets the side of the target where the brain settles. Entering below keeps it 1.8 to 2.2
        // under the target, and entering above keeps it in that band over the target; see
        // HasToClimbUp and HasToClimbDown.
        this.enteredFromUnderTarget = this.targetInfo.IsAbove();
        if (this.kappaToClimb != null) {
            this.kappaToClimb.GrabAvailableLadder();
            if (!this.kappaToClimb.HasGrabbedLadder()) this.LetGoOfLadderAndSwitchState();
        }
    }

    public override void OnExit() {
        base.OnExit();
        // Restores the speed factor raised in UpdateMasta before the ladder is released.
        this.kappaToClimb?.SetSpeedFactor(1);
        this.kappaToClimb?.Stop();
        this.kappaToClimb?.LetGoOfLadder();
    }

    public override void UpdateMasta(float dt) {
        base.UpdateMasta(dt);
        //S'il n'a pas d'action de montée en paramètre il ne peut pas se déplacer verticalement
        if (this.kappaToClimb == null) return;

        if (this.TimeToLeaveLadder()) {
            // Jumps off before letting go, but only on a sideways exit; reaching a ladder end does
            // not jump.
            this.kappaToJump?.ForceJump(0);
            this.LetGoOfLadderAndSwitchState();
            // The callback stored by SetLadderToClimb runs after the switch back to the saved
            // state.
            onDestinationReached?.Invoke();
        }
        else if (kappaToClimb.TopOrBottomIsReached()) {
            this.LetGoOfLadderAndSwitchState();
            onDestinationReached?.Invoke();
        }
        else if (this.HasToClimbUp()) {
            kappaToClimb.ClimbAccordingTo(1);
        }
        else if (this.HasToClimbDown()) {
            kappaToClimb.ClimbAccordingTo(-1);
        }
        else {
            kappaToClimb.ClimbAccordingTo(0);
        }

        // A vertical gap of 2.2 gives factor 1, and a gap of 6.2 gives |6.2−2.2|/4 = 1, which is
        // factor 2. Lerp clamps, so larger gaps stay at 2.
        kappaToClimb.SetSpeedFactor(Mathf.Lerp(1, 2, Mathf.Abs(this.targetInfo.VerticalDistanceFromRef() - VERTICAL_DISTANCE_FROM_WHICH_TO_CLIMB) / 4f));
    }

    private bool TimeToLeaveLadder() {
        // Leaves only when the target is more than 3 away horizontally and at most 2.2 away
        // vertically.
        return !this.targetInfo.IsHorizontallyNear() && this.targetInfo.IsVerticallyAt(VERTICAL_DISTANCE_FROM_WHICH_TO_CLIMB);
    }

    private bool HasToClimbUp() {
        // When the target is not near the ladder top, the entry side decides; otherwise the brain
        // always climbs up, toward the top end that stops the state.
        if (!this.TargetIsAtTheTop()) {
            if (enteredFromUnderTarget) {
                return this.targetInfo.IsAbove() && !this.targetInfo.IsVerticallyAt(VERTICAL_DISTANCE_FROM_WHICH_TO_CLIMB);
            }
            return this.targetInfo.IsAbove() || this.targetInfo.IsVerticallyAt(VERTICAL_DISTANCE_FROM_WHICH_TO_CLIMB - 0.4f);
        }
        return true;
    }

    private bool TargetIsAtTheTop() {
        // A ladder top no more than 1 above the target counts as the target being at the top.
        return this.kappaToClimb.GetGrabbedLadder().top.y <= this.target.transform.position.y + 1;
    }

    private bool HasToClimbDown() {
        if (enteredFromUnderTarget) {
            return this.targetInfo.IsUnder() || this.targetInfo.IsVerticallyAt(VERTICAL_DISTANCE_FROM_WHICH_TO_CLIMB - 0.4f);
        }
        return this.targetInfo.IsUnder() && !this.targetInfo.IsVerticallyAt(VERTICAL_DISTANCE_FROM_WHICH_TO_CLIMB);
    }

    private void LetGoOfLadderAndSwitchState() {
        this.kappaToClimb.LetGoOfLadder();
        base.GoBackToSavedControllerState();
    }

    /// <summary>
    /// Writes into the existing target transform, so target must be assigned before this call.
    /// </summary>
    public void SetLadderToClimb(OisterLadder ladder, Vector2 targetPosition, Action onLadderClimbed) {
        this.onDestinationReached = onLadderClimbed;
        this.target.position = targetPosition;
    }
}
