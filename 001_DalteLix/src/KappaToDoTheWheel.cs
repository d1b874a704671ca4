/*
 * Attaches the brain to a rotating wheel. TakePositionInTheWheel switches the body off, zeroes its
 * velocity and starts a 0.4-second position animation. Each fixed update then turns the brain with
 * the wheel until that animation is done. It then snaps the brain's rotation and position and
 * parents it to the wheel. LeaveWheel unparents it, resets its rotation and switches the body back
 * on. While no wheel is set, fixed updates do nothing.
 */
using Cinemachine;
using DalteLix.Newton;
using UnityEngine;
using VisualInfo = KappaVisualInfo;

public class KappaToDoTheWheel : KappaAction
{
    private enum State
    {
        InTransition,
        InPosition
    }

    private KappaRigidbody2DProxy rigidBody;
    private KappaTransformProxy brainTransform;
    private KappaAnimationProxy posAnimation;

    private Transform wheel;
    private Vector2 positionInTheWheel;
    private float angleInTheWheel;

    private State state;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);

        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        brainTransform = brain.GetConcreteCapacityOfType<KappaTransformProxy>();
        posAnimation = brain.GetConcreteCapacityOfType<KappaAnimationProxy>();
    }

    public void TakePositionInTheWheel(Transform wheel, Vector2 position, float angle)
    {
        this.wheel = wheel;
        positionInTheWheel = position;
        angleInTheWheel = angle;

        rigidBody.SetBodyTypeActive(false);
        rigidBody.SetVelocity(Vector2.zero);

        // Rotates world up by the slot angle around Z; for an angle of 90 this gives about (-1,
        // 0).
        Vector2 upVectorInWheel = Quaternion.AngleAxis(angle, Vector3.forward) * Vector2.up;

        // The 1.25 offset is divided by the wheel's X lossy scale because the target is a
        // wheel-local point; with a scale of 2 the local offset becomes 0.625.
        PositionAnimationParameters parameters = new PositionAnimationParameters(
            wheel, positionInTheWheel - upVectorInWheel * 1.25f * (1 / wheel.lossyScale.x), 0.4f);
        posAnimation.AnimatePosition(parameters);

        state = State.InTransition;
        Appearance.SetBool("flying", false);
    }

    public void LeaveWheel()
    {
        wheel = null;
        brain.transform.SetParent(null);
        brainTransform.SetRotation(0, true);
        rigidBody.SetBodyTypeActive(true);
    }

    public override void updateFixedKappa(float fdt)
    {
        base.updateFixedKappa(fdt);
        if(wheel == null)
            return;
        
        switch (state)
        {
            case State.InTransition:
                InTransitionUpdate(fdt);
                break;
            case State.InPosition:
                InPositionUpdate(fdt);
                break;
        }
    }

    private void InTransitionUpdate(float fdt)
    {
        // Reading the wheel's current Z angle every step lets the brain keep turning with the
        // wheel while it is still moving toward its slot.
        float targetAngle = wheel.eulerAngles.z + angleInTheWheel;
        brainTransform.SetRotation(targetAngle, true);
        
        if(posAnimation.Done())
        {
            brainTransform.StopRotationLerp();
            brain.transform.eulerAngles = new Vector3(brain.transform.eulerAngles.x, brain.transform.eulerAngles.y, targetAngle);
            // The position is recomputed in world space from the wheel-local point, minus 1.25
            // along the brain's new up, so it matches the animated target before parenting.
            brain.transform.position = wheel.localToWorldMatrix.MultiplyPoint(positionInTheWheel) - brain.transform.up * 1.25f;
            brain.transform.SetParent(wheel);
            Appearance.FlipVisual(false);
            
            state = State.InPosition;
        }
    }

    private void InPositionUpdate(float fdt)
    {
    }
}
