/*
 * Turns a horizontal motion input into rigidbody velocity and matching animation parameters for a
 * brain-driven character. Callers set a target motion. Each frame update eases currentMotion
 * toward it under the cap, overclock and inertia, then refreshes the facing, walking, moving and
 * sliding parameters. Each fixed update hands currentMotion to the active KappaToMoveState, which
 * writes velocity and switches between the ground, midair and steep-slope states; friction is then
 * enabled only while standing still on ground. Init must run before any update, since it resolves
 * the capacities and wires each state to this action.
 */
using UnityEngine;
using DalteLix.Singleton;

public class KappaToMove : KappaAction, IKappaToMove
{
    // Machinery.
    private KappaCollisionInfo collisionInfo;
    private KappaGroundEventPublisher groundEvents;
    private KappaRigidbody2DProxy rigidBody;
    private KappaMotionModifiersProxy modifiers;
    private DataBasicMovement parameters;

    // Private attributes.
    private float currentMotion, targetMotion;
    /// <summary>
    /// Limits the magnitude of currentMotion. It is kept in [0,1] by SetMaxMotion and reset to 1.
    /// </summary>
    private float maxAbsMotion;
    private bool  sprint;
    /// <summary>
    /// Scales both the velocity computed by the states and the motion used to choose the walk
    /// animation level.
    /// </summary>
    private float speedFactor;

    // States.
    public readonly OnMidairState ON_MIDAIR_STATE         = new OnMidairState();
    /// <summary>
    /// Each state is a single instance reused on every transition. IsSliding relies on comparing
    /// references with these fields.
    /// </summary>
    public readonly OnGroundState ON_GROUND_STATE         = new OnGroundState();
    public readonly OnSteepSlopeState ON_STEEP_SLOPE_STATE = new OnSteepSlopeState();
    private KappaToMoveState state;

    // Constants.
    private const float RUN_APPEARANCE_THRESHOLD = 0.6f;

    // ========== KappaAction implementation ==========

    public override void EarlyInit()
    {
        base.EarlyInit();
        // Resets only the target, cap and speed factor; currentMotion and sprint keep their
        // values.
        ResetValues();
    }

    public override void Init(BrainBase brain)
    {
        base.Init(brain);

        this.collisionInfo    = brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
        this.groundEvents     = brain.GetConcreteCapacityOfType<KappaGroundEventPublisher>();
        this.rigidBody        = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        this.modifiers        = brain.GetConcreteCapacityOfType<KappaMotionModifiersProxy>();
        this.parameters       = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataBasicMovement>();

        ON_MIDAIR_STATE.SetKappaToMove(this);
        ON_GROUND_STATE.SetKappaToMove(this);
        ON_STEEP_SLOPE_STATE.SetKappaToMove(this);
        // Starts on the ground state. If the character is airborne, the first fixed update moves
        // it to midair.
        SetState(ON_GROUND_STATE);
    }

    public override void OnBrainResetState()
    {
        base.OnBrainResetState();
        ResetValues();
    }

    private void ResetValues()
    {
        targetMotion = 0f;
        maxAbsMotion = 1f;
        speedFactor = 1f;
    }

    protected override void onFreeze(bool freezed)
    {
        base.onFreeze(freezed);

        // The literal "sliding" equals AnimationParams.BOOL_SLIDING but is not tied to it.
        if (freezed)
        {
            rigidBody.SetFrictionActive(false);
            Appearance?.SetBool("sliding", false);
        }

        // We don't want to receive any event notifications.
        if (groundEvents == null)
            return;
        // Handlers are added on each unfreeze and removed on each freeze. Two unfreezes in a row
        // therefore subscribe them twice, so calls must alternate.
        if (!freezed)
        {
            groundEvents.onLiftOff += OnLiftOff;
            groundEvents.onLanding += OnLanding;
        }
        else
        {
            groundEvents.onLiftOff -= OnLiftOff;
            groundEvents.onLanding -= OnLanding;
        }

        // But if we are put into non freeze state, and the kappa is already landed, we update the appearance.
        if (!freezed && collisionInfo.IsGrounded())
            OnLanding();
    }

    public void SetState(KappaToMoveState state)
    {
        // The null checks let the first call run with no previous state. Passing null is also
        // allowed, after which fixed updates do nothing.
        this.state?.OnExit();
        this.state = state;
        this.state?.OnEnter();
    }

    // ================================================

    public void MoveAccordingTo(float horizontalMotion)
    {
        this.targetMotion = horizontalMotion;
    }

    public float GetCurrentMotion()
    {
        return currentMotion;
    }

    public void ForceCurrentMotion(float value)
    {
        this.currentMotion = value;
    }

    public void Stop()
    {
        // Zeroing currentMotion as well as the target stops the next update from easing back.
        // Velocity and animation are synced at once.
        this.targetMotion = this.currentMotion = 0f;
        rigidBody.SetHorizontalVelocity(0f);
        UpdateAppareanceToMatch(0f, 0f);
    }

    public void SetMaxMotion(float value)
    {
        // Clamped to [0,1]; for example, 1.5 becomes 1 and -0.2 becomes 0.
        this.maxAbsMotion = Mathf.Clamp01(value);
    }

    public float GetMaxMotion()
    {
        return maxAbsMotion;
    }

    public void SetSprintActive(bool value)
    {
        this.sprint = value;
    }

    public float GetBaseSpeed()
    {
        return sprint ? parameters.horizontalSprintSpeed : parameters.horizontalMoveSpeed;
    }

    public void SetSpeedFactor(float value)
    {
        this.speedFactor = value;
    }

    public float GetSpeedFactor()
    {
        return speedFactor;
    }

    public void SetInertia(float value)
    {
        this.modifiers.Inertia = value;
    }

    public void GetThroughPlatform()
    {
        Collider2D groundCollider = collisionInfo.GetCurrentGroundCollider();
        // Drops through only from an effector collider that is not already ignored, and only when
        // no "Ground" collider is found within 1 unit below.
        if (!IsPlatform(groundCollider) || rigidBody.IsCollisionIgnoredWith(groundCollider) || collisionInfo.IsThereColliderAt(Vector2.down, 1f, "Ground"))
            return;

        rigidBody.IgnoreCollisionWith(groundCollider);
        TriggerGoThroughAnimation();
        // After 0.5 s every ignored collider is cleared, not just this one.
        new Timer(.5f, () => rigidBody.ClearIgnoredColliders()).Start();
    }

    private bool IsPlatform(Collider2D collider)
    {
        // A null collider counts as not a platform.
        return collider?.usedByEffector ?? false;
    }

    private void TriggerGoThroughAnimation()
    {
        Appearance?.SetTrigger(AnimationParams.TRIG_PASSTHROUGH);
    }

    public bool IsSliding()
    {
        return this.state == ON_STEEP_SLOPE_STATE;
    }

    // ================================================

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);
        UpdateMotion(dt);
        UpdateAppareanceToMatch(currentMotion, targetMotion);
    }

    private void UpdateMotion(float dt)
    {
        // The magnitude is capped, the sign is kept, and the overclock scales the result. Example:
        // target -0.8, cap 0.5 and overclock 1 give -0.5.
        float maxMotion = Mathf.Min(maxAbsMotion, Mathf.Abs(targetMotion)) * Mathf.Sign(targetMotion) * modifiers.MotionOverclock;
        // Zero inertia snaps straight to the capped value. Otherwise currentMotion moves at most
        // dt*Inertia per update; inertia 4 at dt 0.02 closes 0.08 per frame.
        currentMotion = modifiers.Inertia == 0f ? maxMotion : Mathf.MoveTowards(currentMotion, maxMotion, dt * modifiers.Inertia);
    }

    private void UpdateAppareanceToMatch(float motion, float targetMotion)
    {
        // Facing follows the target rather than the current motion, so the sprite turns as soon as
        // input reverses, even while still decelerating.
        FlipAppearanceBasedOn(targetMotion);
        Appearance?.SetInt(AnimationParams.INT_WALKING, ComputeWalkStateUsing(motion * speedFactor));
        Appearance?.SetBool(AnimationParams.BOOL_MOVING, motion != 0f || IsSliding());
        Appearance?.SetBool(AnimationParams.BOOL_SLIDING, IsSliding());
    }

    private void FlipAppearanceBasedOn(float motion)
    {
        if (motion != 0f)
            Appearance?.FlipVisual(motion < 0f);
    }

    private int ComputeWalkStateUsing(float motion)
    {
        // Example: motion 0.5 with speed factor 1.5 becomes 0.75, which is at least 0.6, so the
        // level is 2.
        if (motion == 0f)
            return 0;
        return Mathf.Abs(motion) < RUN_APPEARANCE_THRESHOLD ? 1 : 2;
    }

    // ================================================

    public override void updateFixedKappa(float fdt)
    {
        base.updateFixedKappa(fdt);
        // The state runs first, so its velocity and any transition are in place before friction is
        // decided.
        state?.StateUpdate(fdt, currentMotion);
        PreventUnwantedFall();
    }

    private void PreventUnwantedFall()
    {
        // Re-evaluated every fixed update. Any motion, leaving the ground or entering the
        // steep-slope state turns friction off.
        rigidBody.SetFrictionActive(IsImmobileOnGround());
    }

    private bool IsImmobileOnGround()
    {
        return currentMotion == 0f && collisionInfo.IsGrounded() && !IsSliding();
    }

    // ========== Events ==========

    private void OnLiftOff()
    {
        // This literal and the one in OnLanding equal AnimationParams.BOOL_FLYING.
        Appearance?.SetBool("flying", true);
    }

    private void OnLanding()
    {
        Appearance?.SetBool("flying", false);
    }
}

/// <summary>
/// Base for the movement states. KappaToMove calls StateUpdate on each fixed update, which first
/// writes velocity for the given motion and then may switch state through kappaToMove.SetState.
/// </summary>
public abstract class KappaToMoveState
{
    protected KappaCollisionInfo collisionInfo { get; private set; }
    protected KappaRigidbody2DProxy rigidBody { get; private set; }
    protected KappaToMove kappaToMove { get; private set; }
    protected DataBasicMovement parameters { get; private set; }

    /// <summary>
    /// Must be called before the state is used; it caches the same capacities KappaToMove takes
    /// from the brain.
    /// </summary>
    public void SetKappaToMove(KappaToMove kappaToMove)
    {
        this.kappaToMove = kappaToMove;
        this.collisionInfo = kappaToMove.brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
        this.rigidBody = kappaToMove.brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        this.parameters = kappaToMove.brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataBasicMovement>();
    }

    // ================================================

    public virtual void OnEnter() { /* Nothing. */ }

    public virtual void OnExit() { /* Nothing. */ }

    // ================================================

    public void StateUpdate(float fdt, float motion)
    {
        HandleMotion(fdt, motion);
        HandleTransitions(fdt);
    }

    protected abstract void HandleMotion(float fdt, float motion);

    protected abstract void HandleTransitions(float fdt);


    // ================================================

    protected void Apply(Vector2 newVelocity)
    {
        // A zero y only sets horizontal velocity and leaves the current vertical speed alone. Any
        // other value overwrites both.
        if (newVelocity.y == 0f)
        {
            rigidBody.SetHorizontalVelocity(newVelocity.x);
            return;
        }
        rigidBody.SetVelocity(newVelocity);
    }

    protected float ComputeDesiredVelocityBasedOn(float motion)
    {
        // Example: a base speed of 6, motion 0.5 and factor 1 give 3. A negative motion gives a
        // negative velocity.
        return kappaToMove.GetBaseSpeed() * motion * kappaToMove.GetSpeedFactor();
    }

    protected Vector2 ComputeSlopeDirection()
    {
        // Vector2.Perpendicular rotates the normal 90 degrees counterclockwise, so flat ground
        // with normal (0,1) yields (-1,0). Callers flip the result to the sign they need.
        return Vector2.Perpendicular(collisionInfo.GetGroundNormal());
    }
}

public class OnGroundState : KappaToMoveState
{
    /// <summary>
    /// Grace time for pushing against steep ground, counted down from 0.2 s before sliding begins.
    /// </summary>
    private float keepClimbingFor;

    // Constants.
    private const float CAN_TRY_TO_CLIMB_ON_STEEP_SLOPE_FOR = .2f;

    public override void OnEnter()
    {
        base.OnEnter();
        keepClimbingFor = CAN_TRY_TO_CLIMB_ON_STEEP_SLOPE_FOR;
    }

    protected override void HandleMotion(float fdt, float motion)
    {
        float speed = Mathf.Abs(ComputeDesiredVelocityBasedOn(motion));
        speed = ApplyOnSteepSlopeDeceleration(speed);
        Vector2 direction = ComputeSlopeDirectionAlignWithMovement(motion);
        Apply(direction * speed);
    }

    private float ApplyOnSteepSlopeDeceleration(float desiredSpeed)
    {
        // Speed fades as the grace runs out. With 0.1 s left, InverseLerp gives 0.5 and the speed
        // halves; at 0 the speed is 0.
        float val = Mathf.InverseLerp(CAN_TRY_TO_CLIMB_ON_STEEP_SLOPE_FOR, 0f, keepClimbingFor);
        return Mathf.Lerp(desiredSpeed, 0f, val);
    }

    private Vector2 ComputeSlopeDirectionAlignWithMovement(float motion)
    {
        Vector2 direction = ComputeSlopeDirection();
        // Sign(0) is 1, so zero motion keeps one orientation, but the speed is then 0 anyway.
        if (Mathf.Sign(motion) != Mathf.Sign(direction.x))
            direction *= -1f;
        return direction;
    }

    protected override void HandleTransitions(float fdt)
    {
        if (!collisionInfo.IsGrounded())
        {
            kappaToMove.SetState(kappaToMove.ON_MIDAIR_STATE);
            return;
        }
        // Steep ground runs the timer down, and sliding starts only at 0. Any walkable frame
        // refills it below.
        if (collisionInfo.IsGroundSlopeSteeperThan(parameters.maxSlopeAngle))
        {
            keepClimbingFor -= fdt;
            if (CantContinueToClimbAnymore())
                kappaToMove.SetState(kappaToMove.ON_STEEP_SLOPE_STATE);
            return;
        }
        keepClimbingFor = CAN_TRY_TO_CLIMB_ON_STEEP_SLOPE_FOR; // Back to climbing mode!
    }

    private bool CantContinueToClimbAnymore()
    {
        return keepClimbingFor <= 0f;
    }
}

public class OnMidairState : KappaToMoveState
{
    protected override void HandleMotion(float fdt, float motion)
    {
        float targetMotion = motion;
        float desiredSpeed = ComputeDesiredVelocityBasedOn(targetMotion);
        Apply(Vector2.right * desiredSpeed);
    }

    protected override void HandleTransitions(float fdt)
    {
        // Steep ground is tested before plain grounding, so landing on a steep slope goes straight
        // to sliding.
        if (collisionInfo.GroundDetected() && collisionInfo.IsGroundSlopeSteeperThan(parameters.maxSlopeAngle))
        {
            kappaToMove.SetState(kappaToMove.ON_STEEP_SLOPE_STATE);
            return;
        }
        if (collisionInfo.IsGrounded())
            kappaToMove.SetState(kappaToMove.ON_GROUND_STATE);
    }
}

public class OnSteepSlopeState : KappaToMoveState
{
    /// <summary>
    /// keepSlidingFor is a 0.5 s grace on walkable ground. goingLeft fixes the slide direction on
    /// entry so that it stays the same while sliding.
    /// </summary>
    private float keepSlidingFor;
    private bool goingLeft;

    // Constants.
    private const float KEEP_SLIDING_AFTER_QUITTING_STEEP_SLOPE_FOR = .5f;

    public override void OnEnter()
    {
        base.OnEnter();
        keepSlidingFor = KEEP_SLIDING_AFTER_QUITTING_STEEP_SLOPE_FOR;
        Vector2 direction = ComputeSlopeDirectionPointingDownwards();
        goingLeft = direction.x < 0f;
    }

    private Vector2 ComputeSlopeDirectionPointingDownwards()
    {
        Vector2 direction = ComputeSlopeDirection();

        // A horizontal tangent means flat ground, so the direction follows the sign of the current
        // horizontal velocity. A velocity of 0 gives right.
        if (direction.y == 0f)
        {
            // Is perpendicular to ground => find dir. for one of two axis.
            Vector2 velocity = collisionInfo.GetCurrentVelocity();
            return Vector2.right * Mathf.Sign(velocity.x);
        }

        // Make sure it's pointing downwards.
        return direction.y > 0f ? -direction : direction;
    }

    protected override void HandleMotion(float fdt, float motion)
    {
        Vector2 direction = ComputeSlopeDirectionPointing(goingLeft);
        // The motion input is ignored here. The full slideSpeed applies on steep ground, where the
        // timer stays full, and fades to 0 over the grace on walkable ground.
        float speed = ApplyOnWalkableGroundDeceleration(parameters.slideSpeed);
        Apply(direction * speed);
    }

    private Vector2 ComputeSlopeDirectionPointing(bool left)
    {
        Vector2 relativeDir = ComputeSlopeDirection();
        if (relativeDir.x < 0f)
            return left ? relativeDir : -relativeDir;
        return left ? -relativeDir : relativeDir;
    }

    private float ApplyOnWalkableGroundDeceleration(float desiredSpeed)
    {
        float val = Mathf.InverseLerp(KEEP_SLIDING_AFTER_QUITTING_STEEP_SLOPE_FOR, 0f, keepSlidingFor);
        return Mathf.Lerp(desiredSpeed, 0f, val);
    }

    protected override void HandleTransitions(float fdt)
    {
        // Leaves for midair at once. It returns to ground only after 0.5 s of continuous walkable
        // ground, because each steep frame refills the timer.
        if (!collisionInfo.IsGrounded())
            kappaToMove.SetState(kappaToMove.ON_MIDAIR_STATE);
        else if (!collisionInfo.IsGroundSlopeSteeperThan(parameters.maxSlopeAngle))
        {
            keepSlidingFor -= fdt;
            if (HasTakenBackControl())
                kappaToMove.SetState(kappaToMove.ON_GROUND_STATE);
        }
        else keepSlidingFor = KEEP_SLIDING_AFTER_QUITTING_STEEP_SLOPE_FOR; // Back sliding mode!
    }

    private bool HasTakenBackControl()
    {
        return keepSlidingFor <= 0f;
    }
}
