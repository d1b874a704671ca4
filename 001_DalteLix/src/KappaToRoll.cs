/*
 * Pushes the body sideways on each fixed step by the stored motion input. The push is scaled by
 * the balancing strength, by a factor the caller sets, and by a midair coefficient when the body
 * is off the ground. Rolling mode switches the drag, the physics strategy and the "wheel_roll"
 * sound together. On every fixed step the sound's "wheel_velocity" parameter is set to the
 * absolute horizontal speed. Init must run first, because it fetches every capacity and the
 * emitter that the other methods use.
 */
using UnityEngine;
using System;

public class KappaToRoll : KappaAction
{
    KappaCollisionInfo collisionInfo;

    KappaRigidbody2DProxy rigidBody;
    DataWheel parameters;

    KappaEmitterBridge kappaEmitterBridge;
    FMODUnity.StudioEventEmitter eventEmitter;

    override public void Init(BrainBase brain) {
        base.Init(brain);
        // Each Init resets the factor, so a factor set by an earlier SetStrengthFactor does not
        // carry over.
        factor = 1.0f;
        collisionInfo = brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataWheel>();
        kappaEmitterBridge = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();
        eventEmitter = kappaEmitterBridge.getEmitterContains("wheel_roll");
    }

    // ---

    float factor = 1.0f;
    public void SetStrengthFactor(float value) {
        factor = value;
    }

    // ---

    public void SetRollingModeActive(bool value) {
        // The balancing drag applies only while rolling; outside rolling mode, drag is zero.
        rigidBody.SetLinearDrag(value ? parameters.drag : 0.0f);
        rigidBody.SetStrategy(value ? rigidBody.NATIVE_UNITY_PHYSICS_STRATEGY : rigidBody.SEMI_SIMULATED_PHYSICS_STRATEGY);

        if (value)
        {
            FmodWrapper.Wrapper.playEmitterSFX(eventEmitter,"");
        }
        else
        {
            FmodWrapper.Wrapper.stopSpecificEmitter(eventEmitter,"");
        }
    }

    // ---

    float currentMotion;
    /// <summary>
    /// The input is only stored. The force is applied on each later fixed step until a new value
    /// replaces it.
    /// </summary>
    public void RollAccordingTo(float horizontalMotion) {
        currentMotion = horizontalMotion;
    }

    // ---

    override public void updateFixedKappa(float fixedDeltaTime) {
        base.updateFixedKappa(fixedDeltaTime);
        // Example: strength 10, factor 1, motion 0.5, midair coefficient 0.3 while airborne gives
        // a rightward force of 1.5.
        float airCoeff = collisionInfo.IsTouchingGround() ? 1.0f : parameters.strengthFactorAppliedMidair;
        rigidBody.AddForce(Vector2.right * currentMotion * ComputeStrengthToApply() * airCoeff);
        
        eventEmitter.SetParameter("wheel_velocity",Math.Abs(collisionInfo.GetCurrentVelocity().x));
    }

    float ComputeStrengthToApply() {
        return parameters.strength * factor;
    }
}
