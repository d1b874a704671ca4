/*
 * Bounces brains that have a rigidbody proxy. When a tracked brain meets the conditions, its jump
 * is disabled until landing, its umbrella physics are paused and its vertical velocity is zeroed.
 * An impulse is then applied, the bump animation and sound play, and the brain is forgotten. The
 * mode picks either a per-brain absolute vector or a per-brain magnitude along transform up. The
 * bumper also registers as an elevation supplier: it estimates the height a brain can reach and
 * switches an AI controller into a state that jumps on this bumper.
 */
using UnityEngine;
using fwp.industries.facebook;

public class OisterBumper
    : OisterActor<BrainBase>
    , IOisterElevationSupplier
{
    public Vector2 BottomPosition => transform.position;
    public Bounds Bounds => ((BoundingBoxBounds)Bbox).bbWorld;

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub((IOisterElevationSupplier)this);
    }

    protected override bool CanActOn(BrainBase brain)
    {
        // Brains in an uplift formation are excluded. The "!= true" test also admits brains that
        // have no circus proxy.
        return brain.HasCapacityOfType<KappaRigidbody2DProxy>() && brain.GetConcreteCapacityOfType<KappaCircusProxy>()?.IsInFormation<UpliftFormation>() != true;
    }

    protected override void ActOn(BrainBase brain)
    {
        TriggerImpulseWhenConditionsAreMetFor(brain);
    }

    void TriggerImpulseWhenConditionsAreMetFor(BrainBase brain)
    {
        if (!ConditionsAreMetFor(brain))
            return;

        brain.GetConcreteCapacityOfType<KappaToJump>()?.DisableJumpUntilNextLanding();
        brain.GetConcreteCapacityOfType<KappaToUseUmbrella>()?.DeactivateTemporarilyUmbrellaPhysics();

        var proxyOfPhysics = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        proxyOfPhysics.ResetVerticalVelocityDirectAffectationPrevention();
        // Zeroing vertical velocity before the impulse makes the bounce independent of how fast
        // the brain was falling.
        proxyOfPhysics.SetVerticalVelocity(0);
        proxyOfPhysics.AddImpulse(GetImpulseToApplyFor(brain));

        PlayBumpAnimAndSound();

        // Once forgotten, a brain must leave and enter again before it can be bumped again.
        Forget(brain);
    }

    bool ConditionsAreMetFor(BrainBase brain)
    {
        bool isStacked = brain.GetConcreteCapacityOfType<KappaToStack>()?.Stacked() ?? false;
        bool canJump = brain.GetConcreteCapacityOfType<KappaToJump>() != null;
        bool isInAir = brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>()?.IsInFluid() ?? false; // isInSkat


        // && binds tighter than ||, so this reads (not stacked and (falling or unable to jump)) or
        // in fluid. A brain in fluid is bumped even when stacked.
        return !isStacked
            && ((canJump && brain.GetConcreteCapacityOfType<KappaCollisionInfo>().IsFalling()) || !canJump)
            || isInAir;
    }

    Vector2 GetImpulseToApplyFor(BrainBase brain)
    {
        Vector2 impulseToApply;
        if (mode == Mode.RelativeToOrientation)
            impulseToApply = transform.up * relativeImpulse.GetValueFor(brain);
        else
            impulseToApply = impulse.GetValueFor(brain);

        return impulseToApply;
    }

    void PlayBumpAnimAndSound()
    {
        Appearance?.SetTrigger("bump");
        FmodWrapper.Wrapper.playSpecificEmitter(getLocalEmitterContains("bump"));
    }

    float IOisterElevationSupplier.ComputeReachableHeightFor(BrainBase brain)
    {
        // Reads the absolute impulse table. The initial vertical speed is impulse.y / mass; for
        // example, an impulse of 10 with a mass of 2 gives 5.
        var impulse = this.impulse.GetValueFor(brain);
        var kappa = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        var maxHeight = DalteLix.Newton.Newton.MotionMaxHeight(initialVerticalSpeed: impulse.y / kappa.GetMass(),
                                                                 gravity: Physics2D.gravity.y * kappa.GetDefaultGravityScale(),
                                                                 drag: kappa.GetDrag());

        // Adds a fixed 2 units to the bottom position on top of the computed maximum height.
        return BottomPosition.y + 2 + maxHeight;
    }

    void IOisterElevationSupplier.MakeFollowTargetAIToGoUp(KappaController aiController, Transform target)
    {
        // The state gets its target and bumper before SetState, so it starts with both already
        // set.
        var aiNextState = aiController.GetStateOfType<MastaJumpOnBumperToReachTargetAI>();
        aiNextState.target = target;
        aiNextState.bumper = this;
        aiController.SetState(aiNextState);
    }

    [SerializeField] Mode mode;
    [SerializeField, VisibleWhenEnum(nameof(mode), nameof(Mode.Absolute))]
    BrainVector2Table impulse;

    [SerializeField, VisibleWhenEnum(nameof(mode), nameof(Mode.RelativeToOrientation))]
    BrainFloatTable relativeImpulse;

    public enum Mode
    {
        Absolute,
        RelativeToOrientation,
    }

    Transform IOisterElevationSupplier.transform => this.transform;
}
