/*
 * Turns the collision info's grounded state into lift-off and landing events. Each fixed update it
 * compares the current state with the value stored on the previous step, then stores the new
 * value.
 */
using System;
using UnityEngine;


public class KappaGroundEventPublisher : KappaEventPublisher
{
    private KappaCollisionInfo collisionInfo;
    /// <summary>
    /// Starts false, so a brain that is already grounded fires onLanding on its first fixed update.
    /// </summary>
    private bool grounded = false;
    public event Action onLiftOff;
    public event Action onLanding;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        collisionInfo = brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
    }

    public override void updateFixedKappa(float fixedDeltaTime)
    {
        base.updateFixedKappa(fixedDeltaTime);
        if (!collisionInfo.IsGrounded() && grounded)
        {
            OnLiftOff();
        }

        if (collisionInfo.IsGrounded() && !grounded)
        {
            OnLanding();
        }

        // Stored after both checks, so at most one event fires per fixed update.
        grounded = collisionInfo.IsGrounded();
    }

    private void OnLiftOff()
    {
        onLiftOff?.Invoke();
    }

    private void OnLanding()
    {
        onLanding?.Invoke();
    }
}
