/*
 * Keeps the entity hanging while it listens to its collision events. A contact whose normal points
 * mostly upward switches to MastaTransitToHangAI, aimed at the top hanger. Leaving the state
 * always lets go and unsubscribes.
 */
using UnityEngine;

public class MastaHangedAI : MachinaState
{
    private KappaCollisionEventPublisher collisionEvent;
    private KappaToHang kappaToHang;

    public override void OnEnter()
    {
        base.OnEnter();

        this.InitPublisher(ref collisionEvent);
        this.InitAction(ref kappaToHang);

        if (collisionEvent != null)
        {
            collisionEvent.onCollisionEnter += OnCollisionEnter;
        }
    }

    public override void OnExit()
    {
        base.OnExit();

        // LetGo runs on every exit, including the switch triggered from the collision handler.
        kappaToHang?.LetGo();

        if (collisionEvent != null)
        {
            collisionEvent.onCollisionEnter -= OnCollisionEnter;
        }
    }
    
    private void OnCollisionEnter(Collision2D collision)
    {
        // Only the first contact point is examined. A normal y of 0.8 or more means the hit came
        // from below.
        Vector2 normal = collision.GetContact(0).normal;

        if (normal.y >= 0.8f)
        {
            SwitchToTransitionState();
        }
    }

    private void SwitchToTransitionState()
    {
        var state = this.GetControllerStateOfType<MastaTransitToHangAI>();
        state.targetKappaToHang = kappaToHang?.GetTheTopOne();
        SetControllerState(state);
    }
}
