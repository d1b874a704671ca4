/*
 * Drives swimming from a stored horizontal input. On each fixed step in fluid, the horizontal
 * velocity is set to swimSpeed times speedFactor times that input. Below the surface an upward
 * force grows with the submergence ratio; at the surface, rising speed is cut to a tenth. Friction
 * is on only while there is no input, so an idle body does not slide. Each frame, the input also
 * sets the facing and the "moving" appearance.
 */
using UnityEngine;

public class KappaToSwim : KappaAction, IKappaToMove
{
    KappaSubmergenceInfo submergenceInfo;
    KappaRigidbody2DProxy rigidBody;

    DataBasicMovement parameters;
    KappaEmitterBridge emitter;

    public float timeToDrown;
    public const float depth_offset = 2.0f;

    override public void Init(BrainBase brain) {
        base.Init(brain);
        speedFactor = 1.0f;
        submergenceInfo = brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>();
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataBasicMovement>();
        emitter = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();
    }

    // ---

    public void SetSwimmingModeActive(bool value) {
        rigidBody.SetLinearDrag(value ? 2.0f : 0.0f);
        Appearance.SetBool("floating", value);
        // Friction is turned off both entering and leaving the mode. The fixed step turns it back
        // on only while in fluid with no input.
        rigidBody.SetFrictionActive(false);
        if (value)
        {
            emitter?.playLocalSfx("swim_enter");
        }
    }

    // ---

    public bool IsAtSurface() {
        // Example: depth 1.5 is at the surface, depth 2.5 is not. The fixed step uses the
        // submergence info's own surface test instead.
        return submergenceInfo.GetDepth() <= depth_offset;
    }

    // ---

    public void MoveAccordingTo(float horitontalMotion) {
        // The movement-interface entry point only forwards to SwimAccordingTo.
        SwimAccordingTo(horitontalMotion);
    }

    // ---

    float currentMotion;
    float previousMotion;
    public void SwimAccordingTo(float horizontalMotion) {
        currentMotion = horizontalMotion;
    }
    
    // ---

    public void Stop()
    {
        // Clears the horizontal velocity at once rather than waiting for the next fixed step.
        currentMotion = 0.0f;
        rigidBody.SetHorizontalVelocity(0.0f);
    }
    
    float speedFactor;
    public void SetSpeedFactor(float factor) {
        speedFactor = factor;
    }

    public float GetSpeedFactor()
    {
        return speedFactor;
    }
    override public void updateKappa(float dt) {
        base.updateKappa(dt);
        UpdateAppareanceToMatch(currentMotion);
        UpdateAudioSwim(currentMotion);
    }

    void UpdateAppareanceToMatch(float motion) {
        FlipAppearanceBasedOn(motion);
        Appearance?.SetBool("moving", motion != 0.0f);
    }

    void FlipAppearanceBasedOn(float motion) {
        if (motion != 0.0f)
        {
            // Zero motion leaves the current facing unchanged.
            Appearance?.FlipVisual(motion < 0.0f);
        }
    }

    void UpdateAudioSwim(float motion)
    {
        if (currentMotion != previousMotion)
        {
            previousMotion = currentMotion;
        }        
    }

    override public void updateFixedKappa(float fdt) {
        base.updateFixedKappa(fdt);
        if(!submergenceInfo.IsInFluid())
        {
            return;
        }
        rigidBody.SetHorizontalVelocity(parameters.swimSpeed * speedFactor * currentMotion);
        // Out of fluid the step returns early, so input, buoyancy and friction are left as they
        // were.
        if(!submergenceInfo.IsAtSurface())
        {
            ApplyArchimedePrinciple();
        }
        else
        {
            VerticallySlowDown();
        }
        PreventUnwantedSliding();
    }

    void ApplyArchimedePrinciple() {
        // Lerp clamps the ratio to 0..1. Example: strength 20 at ratio 0.5 gives an upward force
        // of 10.
        float force = Mathf.Lerp(0.0f, parameters.archimedeStrength, submergenceInfo.GetSubmergenceRatio());
        rigidBody.AddForce(Vector2.up * force);
    }

    void VerticallySlowDown() {
        float speed = rigidBody.GetVelocity().y;
        // Only upward speed is damped, for example 5 becomes 0.5; falling speed is untouched.
        if (speed > 0.0f) rigidBody.SetVerticalVelocity(speed * 0.1f);
    }

    void PreventUnwantedSliding() {
        rigidBody.SetFrictionActive(IsImmobile());
    }

    bool IsImmobile() {
        return currentMotion == 0.0f;
    }
}
