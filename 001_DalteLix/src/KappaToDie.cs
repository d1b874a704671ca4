/*
 * Switches a brain between alive and dead and carries out each switch's side effects. Die freezes
 * and disables the rigidbody, makes the brain quit its circus and become unrecruitable, plays the
 * death animation and sound, dispatches DYING and publishes a BrainDeathEvent through the
 * MessageBroker singleton. Resurrect reverses the body and recruit state, plays the respawn
 * effects, dispatches RESURRECTING and, only for the public overload, publishes a
 * BrainResurrectionEvent. Both return early when the dead flag already matches, so repeated calls
 * do nothing. The proxies fetched in Init are used without null checks, apart from the emitter, so
 * Init must run before Die or Resurrect.
 */
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Message published on the MessageBroker when a brain dies, carrying that brain.
/// </summary>
public readonly struct BrainDeathEvent
{
    public BrainBase deadBrain { get; }

    public BrainDeathEvent(BrainBase brain)
    {
        deadBrain = brain;
    }
}

public readonly struct BrainResurrectionEvent
{
    public BrainBase resurrectedBrain { get; }

    public BrainResurrectionEvent(BrainBase brain)
    {
        resurrectedBrain = brain;
    }
}

public class KappaToDie : KappaAction, ISelectable, iTiniesFacebook
{
    private KappaRigidbody2DProxy rigidBody;
    private KappaCircusProxy circus;
    private KappaEmitterBridge emitter;
    private bool dead;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);

        rigidBody = brain.GetCapacityOfType<KappaRigidbody2DProxy>();
        circus = brain.GetCapacityOfType<KappaCircusProxy>();
        // The emitter is reached through a null-conditional call in Die, so if it is missing only
        // the death sound is skipped.
        emitter = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();
    }

    public override void dematerialize()
    {
        base.dematerialize();
        // Resurrects without publishing, so a brain that despawns while dead comes back alive with
        // no resurrection message sent.
        Resurrect(false);
    }

    public bool IsDead()
    {
        return dead;
    }

    public void Die()
    {
        if (dead)
            return;

        // The flag is set before any side effect, so a Die re-entered from a dispatched event or
        // published message returns at the guard.
        dead = true;

        rigidBody.SetVelocity(Vector2.zero);
        rigidBody.SetBodyTypeActive(false);
        circus.Quit();
        circus.MarkAsUnrecruitable();
        
        Appearance.SetTrigger("death");
        
        dispatcher.Dispatch(GameplayEvents.DYING);
        
        emitter?.playLocalSfxAtPosition("lose", brain.transform.position);

        Singleton<MessageBroker>.instance.Publish(this, new BrainDeathEvent(brain));
    }

    public void Resurrect() => Resurrect(true);
    
    private void Resurrect(bool notify)
    {
        if (!dead)
            return;

        dead = false;

        rigidBody.SetBodyTypeActive(true);
        circus.MarkAsRecruitable();
        
        Appearance.SetTrigger("resurrect");
        
        FmodWrapper.Wrapper.playGlobalEmitter("respawn");

        dispatcher.Dispatch(GameplayEvents.RESURRECTING);

        if (notify)
        {
            Singleton<MessageBroker>.instance.Publish(this, new BrainResurrectionEvent(brain));        
        }
    }
    
    void ISelectable.onSelected() { }

    void ISelectable.onUnselected() { }

    /// <summary>
    /// Dead brains cannot be selected.
    /// </summary>
    bool ISelectable.IsSelectable() => !IsDead();
    

    public override string stringifyOneLiner()
    {
        // When alive an empty string is appended, so the result keeps a trailing space.
        return $"{ base.stringifyOneLiner() } { (IsDead() ? "DEAD" : string.Empty) }";
    }

}
