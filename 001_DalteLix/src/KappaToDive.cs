/*
 * Handles swimming: entering and leaving dive mode, moving by input force and chained underwater
 * dashes. Dive switches the body to native physics with water drag and no gravity, pivots rotation
 * on the visual centre and raises the dive event; Emerge restores the semi-simulated settings.
 * Each fixed update reads whether the body is in fluid, sets ghost mode, gravity, drag and a
 * horizontal speed limit on entry or exit, then applies the input as force, horizontal only and
 * scaled in the air. Dashing is off here; subclasses enable it through CanDash and
 * GetMaxDashLevel.
 */
using UnityEngine;

public class KappaToDive : KappaAction
{
    KappaVisualInfo visualInfo;
    KappaCollisionInfo collisionInfo;
    KappaSubmergenceInfo submergenceInfo;

    KappaRigidbody2DProxy rigidBody;
    KappaTransformProxy brainTransform;

    DataJobDiver parameters;

    DashTimingFeedback dashTimingFeedback;
    BurstBubblesFeedback burstBubblesFeedback;
    WaterTrailFeeback waterTrailFeeback;

    bool diving;
    Vector2 currentMotion;
    float strengthFactor;
    float waterDrag;

    bool dashEnabled;
    float dashCooldown;
    float elapsedTimeSinceLastDash;
    int dashLevel;

    bool previousInFluid;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        this.visualInfo = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
        this.collisionInfo = brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
        this.submergenceInfo = brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>();
        this.rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        this.brainTransform = brain.GetConcreteCapacityOfType<KappaTransformProxy>();
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataJobDiver>();
        dashTimingFeedback = brain.GetConcreteCapacityOfType<KappaFeedbacksProxy>().GetFeedbackOfType<DashTimingFeedback>();
        burstBubblesFeedback = brain.GetConcreteCapacityOfType<KappaFeedbacksProxy>().GetFeedbackOfType<BurstBubblesFeedback>();
        waterTrailFeeback = brain.GetConcreteCapacityOfType<KappaFeedbacksProxy>().GetFeedbackOfType<WaterTrailFeeback>();
    }

    /// <summary>
    /// Freezing resets the combo; unfreezing restores full strength, enables dashing and assumes
    /// the body starts in fluid, so no entry transition fires on the first fixed update.
    /// </summary>
    protected override void onFreeze(bool freezed) {
        base.onFreeze(freezed);
        if (freezed) {
            ResetDashLevel();
        }
        else {
            strengthFactor = 1;
            dashEnabled = true;
            previousInFluid = true;
        }
    }

    /// <summary>
    /// Diving from the air is allowed only when no ground is found within the configured gap
    /// distance.
    /// </summary>
    public bool CanDiveFromTheAir() => !collisionInfo.IsThereGroundAt(parameters.gapDistanceToDiveFromTheAir);

    public void Dive() {
        if (diving) {
            return ;
        }
        diving = true;
        rigidBody.SetGravityActive(false);
        waterDrag = parameters.drag;
        rigidBody.SetLinearDrag(waterDrag);
        rigidBody.SetStrategy(rigidBody.NATIVE_UNITY_PHYSICS_STRATEGY);
        brainTransform.SetRotationRelativePivot(visualInfo.center);
        dashCooldown = parameters.dashCooldown;
        Appearance.SetBool("swimming", true);
        FmodWrapper.Wrapper.is_diving.setValue(1f);
        dispatcher.Dispatch(GameplayEvents.DIVING_ENTER);
    }

    public void Emerge() {
        if (!diving) {
            return ;
        }
        diving = false;
        rigidBody.SetGravityActive(true);
        rigidBody.SetGhostModeActive(false);
        rigidBody.SetLinearDrag(0);
        rigidBody.SetHorizontalSpeedLimit(0f); // force to recompute horizontal velocity
        rigidBody.SetStrategy(rigidBody.SEMI_SIMULATED_PHYSICS_STRATEGY);
        brainTransform.SetRotationRelativePivot(Vector2.zero);
        brainTransform.SetRotation(0f, true);
        Appearance.SetBool("swimming", false);
        FmodWrapper.Wrapper.is_diving.setValue(0f);
        dispatcher.Dispatch(GameplayEvents.DIVING_EXIT);
    }

    public bool IsDiving() => diving;

    public float GetStrengthFactor() => strengthFactor;

    public void SetStrengthFactor(float value) {
        // Clamped to 0..1: 1.5 becomes 1 and -0.2 becomes 0.
        strengthFactor = Mathf.Clamp01(value);
    }

    public void OverrideDrag(float value) => waterDrag = value;

    public void ResetDrag() => waterDrag = parameters.drag;

    public void SwimAccordingTo(Vector2 motion) {
        currentMotion = motion;
    }

    public void SetDashActive(bool value) {
        dashEnabled = value;
    }

    public void Dash(Vector2 direction) {
        if (!dashEnabled || !CanDash()) {
            return ;
        }
        // A press during the cooldown does not dash but breaks the combo, so the next accepted
        // dash starts again at level 0.
        if (dashCooldown > 0) {
            ResetDashLevel();
            return ;
        }
        // Out of fluid the press is ignored without touching cooldown or combo.
        if (submergenceInfo.IsInFluid()) {
            UpdateDashLevel();
            rigidBody.AddImpulse(direction * ComputeImpulseUsing(dashLevel));
            Appearance.SetTrigger("swimmingDash");
            TriggerFeedbacks();
            dashCooldown = parameters.dashCooldown;
            elapsedTimeSinceLastDash = 0;
        }
    }

    protected virtual bool CanDash() => false;

    private void ResetDashLevel() {
        dashLevel = -1;
    }

    private void UpdateDashLevel() {
        // A follow-up dash continues the combo only within timing plus or minus error: with timing
        // 0.5 and error 0.1, an elapsed time from 0.4 to 0.6 raises the level, reaching the
        // maximum wraps it to 0, and anything else restarts at 0.
        float left = parameters.dashComboTiming - parameters.dashComboTimingError;
        float right = parameters.dashComboTiming + parameters.dashComboTimingError;
        if (dashLevel != -1 && IsBetween(elapsedTimeSinceLastDash, left, right)) {
            dashLevel += 1;
            if (dashLevel >= GetMaxDashLevel()) {
                dashLevel = 0; // backtrack to lvl 1
            }
        }
        else {
            dashLevel = 0;
        }
    }

    private float ComputeImpulseUsing(int dashLevel) => parameters.GetImpulseAt(dashLevel);

    private void TriggerFeedbacks() {
        if (dashLevel != GetMaxDashLevel()) {
            dashTimingFeedback.SetDuration(parameters.dashComboTiming);
            dashTimingFeedback.Trigger();
        }
        burstBubblesFeedback.Trigger(dashLevel, rigidBody.GetVelocity(), submergenceInfo.GetSurfacePosition());
        waterTrailFeeback.Trigger(dashLevel, rigidBody.GetVelocity().y, submergenceInfo.GetSurfacePosition());
    }

    protected virtual int GetMaxDashLevel() => 0;

    private bool IsBetween(float value, float left, float right) => left <= value && value <= right;

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);
        // Both timers keep running when not dashing; the cooldown going below zero is what Dash
        // treats as ready.
        dashCooldown -= dt;
        elapsedTimeSinceLastDash += dt;
        RotateAccordingToMovementDirection();
    }

    private void RotateAccordingToMovementDirection() {
        // Out of fluid the body faces its velocity; in fluid it faces the input direction.
        if (!submergenceInfo.IsInFluid()) {
            brainTransform.SetRotation(Vector2.SignedAngle(Vector2.up, rigidBody.GetVelocity()), true);
        } else {
            brainTransform.SetRotation(Vector2.SignedAngle(Vector2.up, currentMotion), true);
        }
    }

    public override void updateFixedKappa(float fdt)
    {
        base.updateFixedKappa(fdt);
        // This local shadows the field: it reflects fluid contact, not whether Dive was called.
        bool diving = submergenceInfo.IsInFluid();

        if (diving && !previousInFluid) {
            rigidBody.SetHorizontalSpeedLimit(0f); // trigger gain x velocity
        }
        else
        if (!diving && previousInFluid) {
            rigidBody.SetHorizontalSpeedLimit(Mathf.Abs(rigidBody.GetVelocity().x) + parameters.gainableXVelocityAfterJump);
        }

        rigidBody.SetGhostModeActive(diving);
        rigidBody.SetGravityActive(!diving);
        rigidBody.SetLinearDrag(diving ? waterDrag : 0.5f);
        // In the air only the x part of the input pushes, scaled by midairControlRatio; in water
        // the full 2D input is used at ratio 1.
        Vector2 dirMotion = diving ? currentMotion : Vector2.right * currentMotion.x;
        rigidBody.AddForce(dirMotion * strengthFactor * parameters.motionStrength * (diving ? 1f : parameters.midairControlRatio));
        // Stored last so the next step can detect entry and exit.
        previousInFluid = diving;
    }
}
