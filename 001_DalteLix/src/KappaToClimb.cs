/*
 * Lets the creature grab, climb and leave ladders found by the ladder finder of its base class.
 * Init stores the collider top and bottom as offsets from the transform, so later checks only add
 * the current y. CanGrabLadder needs a found ladder, 0.2 s since the last let-go and enough
 * vertical input toward the ladder; grabbing turns gravity off and ghost mode on and moves x onto
 * the ladder. While a ladder is held, each fixed update re-centres x when needed and sets vertical
 * velocity from input, climb speed and speed factor; LetGoOfLadder restores physics and stamps the
 * time.
 */
using UnityEngine;

public class KappaToClimb : KappaToFind
{
    KappaCollisionInfo collisionInfo;
    KappaRigidbody2DProxy rigidBody;
    KappaTransformProxy brainTransform;

    DataBasicMovement parameters;

    float relativeTop;
    float relativeBottom;

    OisterLadder grabbedLadder;
    float currentMotion;
    float speedFactor = 1;

    float letGoTime;

    const float MIN_MOTION_TO_GRAB = 0.5f;
    const float MIN_DURATION_BETWEEN_TWO_GRAB = 0.2f;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        this.collisionInfo = brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
        this.rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        this.brainTransform = brain.GetConcreteCapacityOfType<KappaTransformProxy>();
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataBasicMovement>();
        var bounds = collisionInfo.GetVerticalBoundsOfColliders();
        // bounds.x is used as the bottom and bounds.y as the top; the offsets are fixed here and
        // not recomputed later.
        relativeTop = bounds.y - transform.position.y;
        relativeBottom = bounds.x - transform.position.y;
    }

    protected override KappaFinder GetFinder() => this.brain.GetConcreteCapacityOfType<KappaLaddersFinder>();

    public override void dematerialize()
    {
        base.dematerialize();
        // Letting go here restores gravity and collisions, so the physics settings are not left in
        // climbing mode.
        if (HasGrabbedLadder()) {
            LetGoOfLadder();
        }
    }

    public bool CanGrabLadder(float motion) {
        return HasAvailableLadders() &&
                HasLetGotLongEnough() &&
                (CanGrabFromAbove(motion) || CanGrabFromUnder(motion));
    }

    private bool HasLetGotLongEnough() => Time.time - letGoTime >= MIN_DURATION_BETWEEN_TWO_GRAB;

    /// <summary>
    /// Pushing up (motion above 0.5) grabs only while the body's top is below the ladder top;
    /// pushing down (motion -0.5 or less) grabs only while the body's bottom is above the ladder
    /// bottom. Motion between those values never grabs.
    /// </summary>
    private bool CanGrabFromAbove(float motion) => motion > MIN_MOTION_TO_GRAB && Top() < GetAvailableLadder().top.y;

    private bool CanGrabFromUnder(float motion) => motion <= -MIN_MOTION_TO_GRAB && Bottom() > GetAvailableLadder().BottomPosition.y;

    public void GrabAvailableLadder() {
        if (!HasAvailableLadders()) {
            return ;
        }
        grabbedLadder = GetAvailableLadder();
        rigidBody.SetGravityActive(false);
        rigidBody.SetGhostModeActive(true);
        brainTransform.SetXPosition(GetGrabbedLadder().transform.position.x, 10f);
        currentMotion = 0;
        SetClimbingAppearance(true);
    }

    public bool HasAvailableLadders() => HasFoundSomething();

    private OisterLadder GetAvailableLadder() => (OisterLadder) findable;

    public void LetGoOfLadder() {
        grabbedLadder = null;
        rigidBody.SetGravityActive(true);
        rigidBody.SetGhostModeActive(false);
        brainTransform.StopPositionLerp();
        currentMotion = 0;
        SetClimbingAppearance(false);
        letGoTime = Time.time;
    }

    private void SetClimbingAppearance(bool value) {
        // While climbing, flying is cleared and moving and laddering are set; letting go reverses
        // them, and rocketing is cleared either way.
        Appearance?.SetBool("flying", !value);
        Appearance?.SetBool("moving", value);
        Appearance?.SetBool("laddering", value);
        Appearance?.SetBool("rocketing", false);
    }

    public OisterLadder GetGrabbedLadder() => grabbedLadder;

    public void Stop() {
        // Unlike ClimbAccordingTo, this sets zero vertical velocity at once, even when no ladder
        // is held.
        currentMotion = 0;
        Apply(0);
    }

    public void ClimbAccordingTo(float motion) {
        if (!HasGrabbedLadder()) {
            return ;
        }
        currentMotion = motion;
    }

    public void SetSpeedFactor(float value) {
        speedFactor = value;
    }

    public bool HasGrabbedLadder() => grabbedLadder != null;

    public bool TopOrBottomIsReached() => TopIsReached() || BottomIsReached();

    /// <summary>
    /// The top counts as reached once the body's bottom passes the ladder top, so the whole body is
    /// above it, and only while moving up; the bottom check needs downward motion.
    /// </summary>
    public bool TopIsReached() => currentMotion > 0 && Bottom() > grabbedLadder.top.y;

    public bool BottomIsReached() => currentMotion < 0 && Bottom() < grabbedLadder.BottomPosition.y;

    private float Top() => brain.position.y + relativeTop;

    private float Bottom() => brain.position.y + relativeBottom;

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);
        UpdateAppearanceToMatch(currentMotion);
    }

    private void UpdateAppearanceToMatch(float motion) {
        Appearance?.SetFloat("ladderingSpeed", motion);
    }

    public override void updateFixedKappa(float fdt)
    {
        base.updateFixedKappa(fdt);
        if (!HasGrabbedLadder()) {
            return ;
        }
        if (!AlignedWithLadder()) {
            brainTransform.SetXPosition(grabbedLadder.positionX, 10f);
        }
        // With climbSpeed 4, motion -0.5 and speedFactor 1, the vertical velocity is -2.
        float newVerticalVelocity = ComputeDesiredVelocity();
        Apply(newVerticalVelocity);
    }

    private bool AlignedWithLadder() => HasGrabbedLadder() && Mathf.Abs(brain.transform.position.x - grabbedLadder.positionX) < MIN_DURATION_BETWEEN_TWO_GRAB;

    private float ComputeDesiredVelocity() => parameters.climbSpeed * currentMotion * speedFactor;

    private void Apply(float newVerticalVelocity) {
        rigidBody.SetVerticalVelocity(newVerticalVelocity);
    }
}
