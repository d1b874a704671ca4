/*
 * Marks an obstruction that can be dug through. Digging saves it as unlocked, disables its
 * colliders and plays effects, then unlinks it from the obstructables it blocks and dematerializes
 * it. build wires the link both ways by registering this object on each obstructee, and unlink
 * undoes that. On later materializations the saved unlock makes it unlink at once, so a dug spot
 * stays open.
 */
using fwp.save;
using UnityEngine;
using UnityEngine.Audio;
using FMODUnity;

public class OisterDiggable : OisterMinable, iTiniesSavable
{
    public bool v2;

    public bool hasDestructionAnim = true;
    Collider2D[] colliders;
    public ParticleSystem[] particlesDestruction;
    [Header("dependencies")] public OisterObstructable[] obstructees;

    private TaveUnlockable save => SaveBlob as TaveUnlockable;

    public override iTinyBlob createBlob() => new TaveUnlockable(this);

    /// <summary>
    /// Returns false once the save is unlocked. Otherwise the first child collider's enabled flag
    /// decides, and without colliders the materialized state decides.
    /// </summary>
    public bool IsObstructing
    {
        get
        {
            if (save != null && save.IsUnlock) return false;
            if (colliders?.Length > 0) return colliders[0].enabled;
            return isMaterialized();
        }
    }

    protected override void build()
    {
        base.build();
        colliders = gameObject.GetComponentsInChildren<Collider2D>();

        foreach (var obstructee in obstructees)
            obstructee.setObstructor(this);
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub<OisterDiggable>(this);

        if (save.IsUnlock)
        {
            unlink();
        }
    }

    public override bool CanInteract(BrainBase brain)
    {
     // With v2 set, the brain also needs the second mining capacity; otherwise only the base check
     // applies.
     return base.CanInteract(brain) && (!v2 || brain.HasCapacityOfType<KappaToMine2>());
    }

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        DestroyItself();
    }

    void DestroyItself()
    {
        // The save is written and the colliders disabled first, so IsObstructing turns false at
        // once while the animation still plays.
        save.Set(true);
        SetFindable(false);
        DisableColliders();
        PlayDestructionAnimation();
    }

    void PlayDestructionAnimation()
    {
        if (hasDestructionAnim)
        {
            Appearance.playTriggerAnimation("disappear", "Recycle",
            () => {
                unlink();
            });

            var emitter = getLocalEmitterContains("diggable_destruction");
            if (emitter != null)
                FmodWrapper.Wrapper.playEmitterSFX(emitter);
        }
        else
            unlink();

        foreach (ParticleSystem particle in particlesDestruction)
        {
            if(particle == null) continue;
            particle.Play();
        }
    }

    void unlink()
    {
        foreach (var obstructee in obstructees)
            obstructee.unsetObstructor(this);
            
        dematerialize();
    }

    void DisableColliders() { foreach (Collider2D col in colliders) col.enabled = false; }

}
