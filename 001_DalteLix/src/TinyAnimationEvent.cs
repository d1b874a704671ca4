/*
 * Base class for animation event receivers. It finds the owning brain up the hierarchy and the
 * emitter bridge under it, both on validation and during early setup. It also offers helpers that
 * play or key off a sound by name on that bridge, doing nothing when no bridge was found.
 */
using UnityEngine;


public abstract class TinyAnimationEvent : TiniesObject
{
    [SerializeField, ReadOnly] protected KappaEmitterBridge kEmitter;
    [SerializeField, ReadOnly] protected BrainBase brain;

    protected override void validate(bool force = false)
    {
        base.validate(force);
        fetchRefs(force);
    }

    protected override void setupInternalEarly()
    {
        base.setupInternalEarly();
        // Fetches only when validation has not already filled in the brain.
        if (brain == null)
        {
            fetchRefs();
        }
    }

    protected virtual void fetchRefs(bool force = false)
    {
        if(brain == null | force) {
            brain = GetComponentInParent<BrainBase>();
        }

        // Because | binds tighter than &&, this reads brain != null && (kEmitter == null | force).
        // In the editor the bridge is searched among children, including inactive ones; at runtime
        // it comes from the brain's capacities.
        if(brain != null && kEmitter == null | force) {
            if (!Application.isPlaying)
            {
                kEmitter = brain.GetComponentInChildren<KappaEmitterBridge>(true);
            }
            else
            {
                kEmitter = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();
            }
        }
    }

    public void onPlaySfx(string emitterName) {
        kEmitter?.playLocalSfx(emitterName);
    }

    public void onKeyOffSfx(string emitterName) {
        kEmitter?.keyOffSfx(emitterName);
    }
}
