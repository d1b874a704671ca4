/*
 * Holds the state until the observed brain collides with the specific collider or with an object
 * carrying the chosen tag, then sends onCollisionEvent and finishes. It subscribes to the brain's
 * collision publisher on entry and unsubscribes on exit.
 */
using HutongGames.PlayMaker;

using UnityEngine;

/// <summary>
/// helpers for designer when to wait for brain to collide against scene.
/// </summary>
public class WaitForBrainToCollide : FsmStateAction
{
    public BrainSelector brainToObserve;

    public Collider2D specificCollider;

    [UIHint(UIHint.TagMenu)]
    public FsmString collideTag;
    public FsmEvent onCollisionEvent;


    KappaCollisionEventPublisher collisionEvent;
    public override void OnEnter()
    {
        this.collisionEvent = this.brainToObserve.Get()?.GetConcreteCapacityOfType<KappaCollisionEventPublisher>();
        // A brain that cannot be resolved, or that lacks the publisher, sends the event straight
        // away, the same outcome as a collision.
        if (this.collisionEvent == null)
        {
            Fsm.Event(this.onCollisionEvent);
            Finish();
            return;
        }

        this.collisionEvent.onCollisionEnter += OnCollisionEnter;
    }

    public override void OnExit()
    {
        if (this.collisionEvent != null)
        {
            this.collisionEvent.onCollisionEnter -= OnCollisionEnter;
        }
    }

    void OnCollisionEnter(Collision2D collision)
    {
        bool finished = false;

        // Either match is enough; a null specificCollider disables the collider test, leaving only
        // the tag test.
        if (this.specificCollider != null && this.specificCollider == collision.collider)
        {
            finished = true;
        }

        if (collision.gameObject.tag == this.collideTag.Value)
        {
            finished = true;
        }

        if (finished)
        {
            Fsm.Event(this.onCollisionEvent);
            Finish();
        }
    }
}
