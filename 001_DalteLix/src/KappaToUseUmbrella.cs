/*
 * Drives a brain's umbrella: opening and closing, aiming, air-flow response and flight physics.
 * Deploying opens it, points it up and slows an airborne fall; closing or landing restores default
 * physics through GoBackToDefault. While deployed, each fixed step picks free-fall mode, with
 * semi-simulated physics and velocity set from eased motion, or gliding mode, with native physics,
 * drag, a fall limit and horizontal force. It then scales gravity by how closely the strongest air
 * flow since the last step lines up with the umbrella, and resets that value. Blowers turn the
 * umbrella inside out by reference count, and sound state goes to FmodWrapper through
 * UmbrellaState.
 */
using DalteLix.PubSub;
using UnityEngine;
using UnityEngine.Serialization;

public class KappaToUseUmbrella : KappaAction, IKappaToMove
{
    private KappaCollisionInfo collisionInfo;
    private KappaVisualInfo visualInfo;
    private KappaGroundEventPublisher groundEvents;
    private KappaVisualEventPublisher visualEvents;
    private KappaRigidbody2DProxy rigidBody;
    private KappaMotionModifiersProxy modifiers;
    private KappaUmbrellaProxy umbrella;

    private DataBasicMovement movementParameters;
    private DataJobUmbreller umbrellaParameters;

    private Vector2 umbrellaDir;
    /// <summary>
    /// Counts of overlapping air flows: type 0 in the first item, any other type in the second;
    /// only their sum decides enter and exit events.
    /// </summary>
    private (int, int) airFlowCount;
    /// <summary>
    /// Reference count of blowers; the umbrella stays blown while it is above zero.
    /// </summary>
    private int blowerCount;
    /// <summary>
    /// Largest alignment, from 0 to 1, between the umbrella direction and any flow passed to
    /// TakeAirFlow since the last fixed step; it feeds InAirFlow and the gravity scale.
    /// </summary>
    private float umbrellaAirFlowDot;

    private StateIdentifier handsDirectionState;
    private StateIdentifier handsDirectionWindTooStrongState;

    private bool deployed;
    private bool blown;

    private float currentMotion;
    private float targetMotion;
    private float speedFactor;
    /// <summary>
    /// When true, forces free-fall mode until HandleUmbrellaPhysicsReactivation clears it.
    /// </summary>
    private bool umbrellaPhysicsDeactivated;

    private FmodWrapper.UmbrellaState lastFmodUmbrella;
    /// <summary>
    /// Every assignment is forwarded to FmodWrapper, even when the value does not change.
    /// </summary>
    private FmodWrapper.UmbrellaState UmbrellaState
    {
        get => lastFmodUmbrella;
        set
        {
            lastFmodUmbrella = value;
            FmodWrapper.umbrella_state(value);
        }
    }

    /// <summary>
    /// Reads the animator bool, which updateKappa sets only while deployed and airborne, so it can
    /// be false while the umbrella is deployed on the ground.
    /// </summary>
    public bool IsUmbrellaOpen => Appearance.GetBool("umbrelling");

    public override void Init(BrainBase brain)
    {
        base.Init(brain);

        speedFactor = 1f;
        collisionInfo = brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
        visualInfo = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
        groundEvents = brain.GetConcreteCapacityOfType<KappaGroundEventPublisher>();
        visualEvents = brain.GetConcreteCapacityOfType<KappaVisualEventPublisher>();
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        modifiers = brain.GetConcreteCapacityOfType<KappaMotionModifiersProxy>();
        umbrella = brain.GetConcreteCapacityOfType<KappaUmbrellaProxy>();
        
        var balancing = brain.GetConcreteCapacityOfType<KappaBalancing>();

        movementParameters = balancing.GetChunkOfData<DataBasicMovement>();
        umbrellaParameters = balancing.GetChunkOfData<DataJobUmbreller>();

        handsDirectionState = new StateIdentifier("Overrides", "TINY_Override_Umbrelling", "override_umbrelling");
        handsDirectionWindTooStrongState = new StateIdentifier("Overrides", "TINY_Override_UmbrellingWindTooStrong", "override_umbrellingWindTooStrong");

        visualEvents.onTurnAround += OnTurnAround;
    }

    public override void materialize()
    {
        base.materialize();

        UmbrellaState = FmodWrapper.UmbrellaState.normal;
    }

    public override void dematerialize()
    {
        base.dematerialize();

        CloseUmbrella();
        airFlowCount = (0, 0);
    }

    private void OnTurnAround()
    {
        if (!deployed)
        {
            return;
        }
        FlipHands();
    }

    private void FlipHands()
    {
        // Mirrors the hands blend when the character turns around; example: a current value of
        // 0.25 becomes 0.75, and both override states get it.
        var angle = Appearance.GetScriptControlledValue(handsDirectionState).Item1;
        var otherAngle = 1f - angle;

        Appearance.SetScriptControlledStateValue(handsDirectionState, otherAngle, 7);
        Appearance.SetScriptControlledStateValue(handsDirectionWindTooStrongState, otherAngle, 7);
    }

    protected override void onFreeze(bool freezed)
    {
        base.onFreeze(freezed);
        // groundEvents is null until Init runs, so a freeze change before that is ignored.
        if(groundEvents == null)
        {
            return; 
        }

        // Ground events are subscribed only while unfrozen, so a frozen brain does not react to
        // lift-off or landing.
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
    }

    private void OnLiftOff()
    {
        Appearance.SetBool("flying", true);

        // Uses the air-flow alignment from the last fixed step.
        if (InAirFlow())
        {
            UmbrellaState = FmodWrapper.UmbrellaState.courant;
        }

        Debug.Log("lift-off");
    }

    private void OnLanding()
    {
        // Landing resets physics and the umbrelling bool but leaves deployed unchanged; the next
        // fixed step reapplies umbrella physics if it is still open.
        GoBackToDefault();

        Appearance.SetBool("flying", false);
        Appearance.SetBool("umbrelling", false);

        UmbrellaState = FmodWrapper.UmbrellaState.normal;

        Debug.Log("landed");
    }

    public void DeployUmbrella()
    {
        if (deployed)
            return;

        deployed = true;

        umbrella.Open();
        UpdateAppearanceOverride();

        // This must follow setting deployed, because SetUmbrellaDirection returns early while not
        // deployed.
        SetUmbrellaDirection(Vector2.up);

        if (!collisionInfo.IsGrounded())
        {
            // Example: with a factor of 0.5, a fall at -10 becomes -5; DecreaseFallSpeedBy does
            // nothing unless the brain is falling.
            DecreaseFallSpeedBy(umbrellaParameters.deploymentVerticalSpeedDecreaseFactor);
        }

        dispatcher.Dispatch(GameplayEvents.UMBRELLA_OPEN);
    }

    private void DecreaseFallSpeedBy(float factor)
    {
        if (!collisionInfo.IsFalling())
        {
            return;
        }

        rigidBody.SetVerticalVelocity(rigidBody.GetVelocity().y * factor);
    }

    public void CloseUmbrella()
    {
        if (!deployed)
            return;

        // Cleared before UpdateAppearanceOverride, so both override bools are turned off.
        deployed = false;

        umbrella.Close();

        Appearance.SetBool("umbrelling", false);

        UpdateAppearanceOverride();
        GoBackToDefault();

        dispatcher.Dispatch(GameplayEvents.UMBRELLA_CLOSE);

        UmbrellaState = FmodWrapper.UmbrellaState.normal;
    }

    public void BlewUmbrellaInsideOut()
    {
        // Example: two overlapping blowers bring the count to 2; leaving one keeps the umbrella
        // blown, and only the changes from 0 to 1 and from 1 to 0 touch the appearance and proxy.
        blowerCount++;
        if (blowerCount == 1)
        {
            blown = true;

            UpdateAppearanceOverride();
            umbrella.BlewInsideOut();
        }
    }

    public void MakeUmbrellaGoBackToNormal()
    {
        blowerCount--;
        if (blowerCount == 0)
        {
            blown = false;

            UpdateAppearanceOverride();
            umbrella.GoBackToNormal();
        }
    }

    private void UpdateAppearanceOverride()
    {
        // While deployed exactly one of the two overrides is on, chosen by blown; when closed,
        // both are off.
        Appearance.SetBool("override_umbrelling", deployed && !blown);
        Appearance.SetBool("override_umbrellingWindTooStrong", deployed && blown);
    }

    public void DeactivateTemporarilyUmbrellaPhysics()
    {
        umbrellaPhysicsDeactivated = true;

        // Physics is reset at once, and the flag keeps the fixed step in the free-fall branch
        // instead of reapplying gliding physics.
        GoBackToDefault();
    }

    private void GoBackToDefault()
    {
        rigidBody.SetStrategy(rigidBody.SEMI_SIMULATED_PHYSICS_STRATEGY);
        rigidBody.SetLinearDrag(0f);
        rigidBody.SetFallSpeedLimit(0f);
        rigidBody.ScaleGravityBy(1f);
    }

    public void MoveAccordingTo(float horizontalMotion)
    {
        FlyAccordingTo(horizontalMotion);
    }

    public void FlyAccordingTo(float horizontalMotion)
    {
        // Only the target is stored; updateFixedKappa moves currentMotion toward it.
        targetMotion = horizontalMotion;
    }

    public float GetCurrentMotion()
    {
        return currentMotion;
    }

    public void ForceCurrentMotion(float value)
    {
        currentMotion = value;
    }

    public void Stop()
    {
        targetMotion = currentMotion = 0f;
    }

    public float GetSpeedFactor()
    {
        return speedFactor;
    }

    public void SetSpeedFactor(float value)
    {
        speedFactor = value;
    }

    public void AddImpulse(Vector2 impulse)
    {
        if (UmbrellaIsDeployed())
            rigidBody.AddImpulse(impulse * UmbrellaDirectionDotWith(impulse));
    }

    public void EnterAirFlow(int type)
    {
        // The discard lets a ternary choose which counter to increment; any type other than 0 goes
        // to the second counter.
        _ = type == 0 ? airFlowCount.Item1++ : airFlowCount.Item2++;

        // Dispatched only on the change from no flows to one; further overlapping flows stay
        // silent.
        if (airFlowCount.Item1 + airFlowCount.Item2 == 1)
        {
            dispatcher.Dispatch(GameplayEvents.AIRFLOW_ENTER);
        }
    }

    public void ExitAirFlow(int type)
    {
        _ = type == 0 ? airFlowCount.Item1-- : airFlowCount.Item2--;

        if (airFlowCount.Item1 + airFlowCount.Item2 == 0)
        {
            dispatcher.Dispatch(GameplayEvents.AIRFLOW_EXIT);
        }
    }

    public void TakeAirFlow(Vector2 flow)
    {
        if (UmbrellaIsDeployed())
        {
            // The dot product is clamped at zero, so a flow from behind the umbrella adds no
            // force.
            var angle = UmbrellaDirectionDotWith(flow);
            rigidBody.AddForce(flow * angle);
            // Several flows in the same step each add force, but only the best alignment is kept
            // for InAirFlow and the gravity scale.
            umbrellaAirFlowDot = Mathf.Max(umbrellaAirFlowDot, angle);

            UmbrellaState = FmodWrapper.UmbrellaState.courant;
        }
    }

    public bool IsInAirFlowOfType(int type)
    {
        return type == 0 ? airFlowCount.Item1 > 0 : airFlowCount.Item2 > 0;
    }

    private float UmbrellaDirectionDotWith(Vector2 vector)
    {
        return Mathf.Max(0f, Vector2.Dot(vector.normalized, GetUmbrellaDirection()));
    }

    public Vector2 GetUmbrellaDirection()
    {
        return umbrellaDir;
    }

    public void SetUmbrellaDirection(Vector2 direction)
    {
        if (!UmbrellaIsDeployed())
            return;

        // The y value is clamped at zero so the umbrella never aims below horizontal; example:
        // (1,-1) becomes (1,0).
        umbrellaDir = new Vector2(direction.x, Mathf.Max(0, direction.y)).normalized;

        // The signed angle from up is positive counterclockwise: (1,0) gives -90 and (-1,0) gives
        // 90.
        var angle = Vector2.SignedAngle(Vector2.up, umbrellaDir);

        SetUmbrellaAngle(angle);
    }

    private void SetUmbrellaAngle(float angle)
    {
        umbrella.SetAngle(angle);

        // Maps 90 to 0, 0 to 0.5 and -90 to 1; it is mirrored when facing -1 so the hands blend
        // stays relative to the facing side.
        var sensorsAngle = Mathf.InverseLerp(90f, -90f, angle);

        if (visualInfo.GetFacingDirection() == -1f)
        {
            sensorsAngle = 1f - sensorsAngle;
        }

        Appearance.SetScriptControlledStateValue(handsDirectionState, sensorsAngle, 5f);
        Appearance.SetScriptControlledStateValue(handsDirectionWindTooStrongState, sensorsAngle, 5f);
    }

    public override void updateFixedKappa(float fdt)
    {
        base.updateFixedKappa(fdt);

        // Checked before the deployed test, so landing resets the sound state even with the
        // umbrella closed.
        if (collisionInfo.IsGrounded())
        {
            UmbrellaState = FmodWrapper.UmbrellaState.normal;
        }

        if (!UmbrellaIsDeployed())
            return;

        if (IsFreeFalling())
        {
            rigidBody.SetStrategy(rigidBody.SEMI_SIMULATED_PHYSICS_STRATEGY);
            rigidBody.SetLinearDrag(0f);
            rigidBody.SetFallSpeedLimit(0f);

            // Zero inertia snaps to the target; otherwise motion moves by Inertia per second.
            // Example: current 0, target 1, overclock 1, inertia 4 and fdt 0.02 give 0.08 per
            // step.
            currentMotion = modifiers.Inertia == 0
                ? targetMotion * modifiers.MotionOverclock
                : Mathf.MoveTowards(currentMotion, targetMotion * modifiers.MotionOverclock, fdt * modifiers.Inertia);

            // Free fall sets horizontal velocity directly from motion, speed factor and
            // horizontalMoveSpeed.
            rigidBody.SetHorizontalVelocity(currentMotion * speedFactor * movementParameters.horizontalMoveSpeed);
        }
        else
        {
            rigidBody.SetStrategy(rigidBody.NATIVE_UNITY_PHYSICS_STRATEGY);
            rigidBody.SetLinearDrag(umbrellaParameters.drag);
            rigidBody.SetFallSpeedLimit(umbrellaParameters.fallingMaxSpeed);

            // Gliding skips easing: motion becomes a force, and drag plus the fall limit shape the
            // speed.
            currentMotion = targetMotion;

            rigidBody.AddForce(
                Vector2.right * umbrellaParameters.horizontalMotionStrength * currentMotion * speedFactor);

            // The dot product with down equals the negative vertical speed, so planing starts once
            // the brain falls faster than 0.5; example: a vy of -1 gives 1.
            if ((!collisionInfo.IsGrounded()) && Vector2.Dot(rigidBody.GetVelocity(), Vector2.down) > 0.5f)
            {
                UmbrellaState = FmodWrapper.UmbrellaState.planing;
            }
        }

        HandleUmbrellaPhysicsReactivation();
        ScaleGravityInAirFlow();

        // Reset so that a flow that stops calling TakeAirFlow stops counting after one fixed step.
        umbrellaAirFlowDot = 0f;
    }

    public bool UmbrellaIsDeployed()
    {
        return deployed;
    }

    private void HandleUmbrellaPhysicsReactivation()
    {
        // Cleared once the brain stops rising or is in a strong enough flow.
        if (rigidBody.GetVelocity().y <= 0f || InAirFlow())
        {
            umbrellaPhysicsDeactivated = false;
        }
    }

    private bool IsFreeFalling()
    {
        // Free fall applies when the umbrella tilts more than about 37 degrees from up outside a
        // strong flow (a dot product below 0.8), when physics is deactivated, or when the umbrella
        // is blown.
        return ((!InAirFlow()) && Vector2.Dot(umbrellaDir, Vector2.up) < 0.8f) || umbrellaPhysicsDeactivated || blown;
    }

    private bool InAirFlow()
    {
        // A dot product of 0.5 or more means the flow is within 60 degrees of the umbrella
        // direction.
        return umbrellaAirFlowDot >= 0.5f;
    }

    private void ScaleGravityInAirFlow()
    {
        // The curve is sampled at 1 minus the alignment: 1 with no flow, 0 with a fully aligned
        // flow; this runs every deployed step, even outside a flow.
        rigidBody.ScaleGravityBy(umbrellaParameters.gravityScaleInAirFlowCurve.Evaluate(1f - umbrellaAirFlowDot));
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);

        if (!UmbrellaIsDeployed())
        {
            return;
        }

        FlipAppearanceBasedOn(currentMotion);
        UpdateAppearanceBasedOn(collisionInfo.IsGrounded());
    }

    private void FlipAppearanceBasedOn(float motion)
    {
        // Zero motion keeps the current facing instead of flipping back.
        if (motion == 0f)
        {
            return;
        }

        Appearance.FlipVisual(motion < 0f);
    }

    private void UpdateAppearanceBasedOn(bool isGrounded)
    {
        Appearance.SetBool("umbrelling", !isGrounded);
    }

    public bool IsInContactWithSlope()
    {
        // True only when ground is detected and its slope is steeper than the movement data's
        // maximum angle.
        return collisionInfo.GroundDetected() && collisionInfo.IsGroundSlopeSteeperThan(movementParameters.maxSlopeAngle);
    }
}
