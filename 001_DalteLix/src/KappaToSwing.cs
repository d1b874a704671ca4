/*
 * Swings the body on a grapple rope. HookTo throws the grapple, switches to native physics and
 * ghost mode, and sets the global is_grappling value. The rope length is set at once, or in the
 * throw callback when waitForReach is on. On each fixed step while hooked, climbing changes the
 * length within minRopeSize and reach. While the rope is taut, the step projects velocity onto the
 * tangent, pulls the body back onto the rope circle, adds the swing force, tilts the body and
 * feeds swing speed to the rope sound. Unhook undoes this and retrieves the grapple.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class KappaToSwing : KappaAction
{
    KappaRigidbody2DProxy rigidBody;
    KappaTransformProxy brainTransform;
    KappaGrappleProxy grapple;
    KappaEmitterBridge emitter;

    DataJobGrappler parameters;

    FMODUnity.StudioEventEmitter ropeEmitter;

    override public void Init(BrainBase brain) {
        base.Init(brain);
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        brainTransform = brain.GetConcreteCapacityOfType<KappaTransformProxy>();
        grapple = brain.GetConcreteCapacityOfType<KappaGrappleProxy>();
        emitter = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();

        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataJobGrappler>();
        ropeEmitter = emitter?.getEmitterContains("grappleString");
    }

    public override void materialize() {
        base.materialize();
        FmodWrapper.Wrapper.is_grappling.setValue(0.0f);
    }
    public override void dematerialize() {
        base.dematerialize();
        FmodWrapper.Wrapper.is_grappling.setValue(0.0f);
    }

    Transform attachmentPoint;
    float ropeSize;

    public void HookTo(Transform attachmentPoint) {
        // The distance is measured at throw time and reused inside the callback.
        float dist = Vector2.Distance(attachmentPoint.position, brain.transform.position);
        if (!parameters.waitForReach)
        {
            this.attachmentPoint = attachmentPoint;
            // Adds 0.1 of slack, so distance 3 with minimum 2 gives a rope of 3.1.
            ropeSize = Mathf.Max(dist, parameters.minRopeSize) + 0.1f;
        }
        // With waitForReach, attachmentPoint is set only inside the callback, so Hooked stays
        // false and no swing physics run until then. The length then uses the larger of the
        // throw-time and current distances.
        grapple.ThrowOn(attachmentPoint, () => {
            PlayHitSoundEffect();
            SetRopeSoundActive(true);
            if (parameters.waitForReach)
            {
                float newDist = Vector2.Distance(attachmentPoint.position, brain.transform.position);
                ropeSize = Mathf.Max(dist, newDist, parameters.minRopeSize) + 0.1f;
                this.attachmentPoint = attachmentPoint;
            }
        });
        rigidBody.SetStrategy(rigidBody.NATIVE_UNITY_PHYSICS_STRATEGY);
        rigidBody.SetGhostModeActive(true);
        FmodWrapper.Wrapper.is_grappling.setValue(1.0f);
        SetGrapplingAppearance(true);
    }

    void PlayHitSoundEffect() {
        emitter?.playLocalSfx("grappleHit");
    }
    public void Unhook() {
        attachmentPoint = null;
        rigidBody.SetStrategy(rigidBody.SEMI_SIMULATED_PHYSICS_STRATEGY);
        rigidBody.SetGhostModeActive(false);
        rigidBody.SetLinearDrag(0.0f);
        // Adds an impulse along x equal to the current horizontal velocity when letting go.
        rigidBody.AddImpulse(Vector2.right * rigidBody.GetVelocity().x);
        brainTransform.SetRotation(0.0f, true);
        SetGrapplingAppearance(false);
        SetRopeSoundActive(false);
        FmodWrapper.Wrapper.is_grappling.setValue(0.0f);
        grapple.Retrieve();
    }

    void SetGrapplingAppearance(bool value) {
        Appearance.SetBool("grappling", value);
    }

    void SetRopeSoundActive(bool value) {
        if (value)
        {
            FmodWrapper.Wrapper.playSpecificEmitter(ropeEmitter);
        }
        else
        {
            FmodWrapper.Wrapper.stopSpecificEmitter(ropeEmitter);
        }
    }

    public bool Hooked() {
        return attachmentPoint != null;
    }

    public Transform GetAttachmentPoint() {
        return attachmentPoint;
    }

    float currentMotion;
    public void SwingAccordingTo(float motion) {
        currentMotion = motion;
        // Drag applies only with no swing input, so active swinging is not damped.
        rigidBody.SetLinearDrag(motion == 0.0f ? parameters.drag : 0.0f);
    }

    float currentClimbMotion;
    public void ClimbAccordingTo(float motion) {
        currentClimbMotion = motion;
    }

    public override void updateFixedKappa(float fdt) {
        base.updateFixedKappa(fdt);
        if (!Hooked())
        {
            return;
        }
        ClimbUpOrDown(fdt);
        if(RopeIsStreched()) // checks the rope is streched
        {
            ApplyRopeTension();
            ApplyMotionForce();
            AlignWithTheRope();
            TransferSwingSpeedToEmitter();
        }
    }

    void ClimbUpOrDown(float fdt) {
        if(currentClimbMotion == 0.0f)
        {
            return;
        }
        float speed = currentClimbMotion > 0.0f ? parameters.climbingSpeed : parameters.rappellingSpeed;
        // Positive input shortens the rope at climbingSpeed, and negative input lengthens it at
        // rappellingSpeed. Example: motion -1, speed 4, step 0.02 adds 0.08.
        ropeSize -= currentClimbMotion * speed * fdt;
        ropeSize = Mathf.Clamp(ropeSize, parameters.minRopeSize, parameters.reach);
        grapple.RefreshRopeSize();
    }

    bool RopeIsStreched() {
        // With immediateStretching, the rope counts as taut from minRopeSize onward. The drift
        // correction then pushes the body out to ropeSize.
        return NormalVector().magnitude >= ropeSize
            || (parameters.immediateStretching ? NormalVector().magnitude >= parameters.minRopeSize : false);
    }

    void ApplyRopeTension() {
        // Velocity is projected first, then the position is corrected.
        RemoveNormalSpeedComponent();
        PreventBodyDrift();
    }

    void RemoveNormalSpeedComponent() {
        Vector2 tangenteSpeed = ComputeTangentialVelocity(Theta());
        rigidBody.SetVelocity(tangenteSpeed);
    }

    Vector2 ComputeTangentialVelocity(float theta) {
        Vector2 unitVector = ComputeTangentialUnitVector(theta);
        // (cos θ, sin θ) is perpendicular to the rope direction at angle θ from up. Projecting
        // onto it drops the velocity along the rope.
        return unitVector * Vector2.Dot(unitVector, rigidBody.GetVelocity());
    }

    Vector2 ComputeTangentialUnitVector(float theta) {
        return new Vector2(Mathf.Cos(theta), Mathf.Sin(theta));
    }

    void PreventBodyDrift() {
        Vector3 normalVector = NormalVector();
        // The body moves toward the anchor by distance minus ropeSize, so distance 5.2 with rope 5
        // moves it 0.2 closer.
        brain.transform.position = brain.transform.position + (normalVector.normalized * (normalVector.magnitude - ropeSize));
    }

    void ApplyMotionForce() {
        rigidBody.AddForce(ComputeTangentialUnitVector(Theta()) * currentMotion * parameters.strength);
    }

    float Theta() {
        return Vector2.SignedAngle(Vector2.up, NormalVector()) * Mathf.Deg2Rad;
    }

    void AlignWithTheRope() {
        float angle = Vector2.SignedAngle(Vector2.up, NormalVector());
        // Example: a coefficient of 0.5 with the rope 40 degrees off vertical gives a 20-degree
        // rotation.
        brainTransform.SetRotation(angle * parameters.alignWithTheRopeCoeff, true);
    }

    Vector2 NormalVector() {
        // Points from the body to the anchor; the conversion to Vector2 drops z.
        return attachmentPoint.position - brain.transform.position;      
    }

    void TransferSwingSpeedToEmitter()
    {
        float speed = rigidBody.GetVelocity().magnitude;

        // Speed maps from 0..27 onto 0..1 and is clamped, so 13.5 gives 0.5.
        float fmodValue = Mathf.InverseLerp(0, 27.0f, speed);
        FmodTrackerEmitterParameter.setEmitterParamFloat(ropeEmitter, "GrappleSwingSpeed", fmodValue);
    }
}
