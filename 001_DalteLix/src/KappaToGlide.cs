/*
 * Caps fall speed and slows horizontal motion while the brain glides, within a time budget.
 * StartToGlide does nothing once glideDuration is used up; otherwise it sets the fall-speed limit
 * and the gliding flag. Each update adds to the elapsed time and ends the glide at the limit. Each
 * fixed update scales horizontal velocity. Only ResetElaspedTime restores the budget.
 */
using UnityEngine;
using VisualInfo = KappaVisualInfo;

public class KappaToGlide : KappaAction
{
    private KappaRigidbody2DProxy rigidBody;
    private KappaEmitterBridge emitter;
    private DataBasicMovement parameters;
    
    private bool isGliding;
    private float elapsedTimeGliding;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        emitter = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataBasicMovement>();
    }
    
    public bool IsGliding()
    {
        return isGliding;
    }

    public void ResetElaspedTime()
    {
        elapsedTimeGliding = 0;
    }

    public void StartToGlide()
    {
        if(!CanStillGlide())
            return;
        
        isGliding = true;
        rigidBody.SetFallSpeedLimit(parameters.glideFallSpeed);
        Appearance?.SetBool("gliding", true);

        emitter?.playLocalSfxAtPosition("fly", brain.position);
    }

    public void StopToGlide()
    {
        isGliding = false;
        rigidBody.SetFallSpeedLimit(0);
        Appearance?.SetBool("gliding", false);
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);

        if(!isGliding)
            return;

        elapsedTimeGliding += dt;
        
        if(!CanStillGlide())
            StopToGlide();
    }

    public bool CanStillGlide()
    {
        return elapsedTimeGliding < parameters.glideDuration;
    }

    public override void updateFixedKappa(float fixedDeltaTime)
    {
        base.updateFixedKappa(fixedDeltaTime);

        if(!isGliding)
            return;
        
        float factor = ComputeHorizontalVelocityFactor();
        rigidBody.MultiplyHorizontalVelocityBy(factor);
    }

    private float ComputeHorizontalVelocityFactor()
    {
        // The ratio rises from 0 to 1 over glideSpeedDecreaseDuration, then holds. Dividing by
        // horizontalMoveSpeed turns the target speed into a multiplier. With speeds going from 6
        // to 3, a move speed of 6 and half the duration elapsed, the lerp gives 4.5 and the factor
        // is 0.75.
        float ratio = Mathf.Min(elapsedTimeGliding / parameters.glideSpeedDecreaseDuration, 1);
        return Mathf.Lerp(parameters.initialGlidingSpeed, parameters.finalGlidingSpeed, ratio) / parameters.horizontalMoveSpeed;
    }
}
