/*
 * Petrol version of the dirty state: a flag with sounds and a black debug tint, but no sprites to
 * toggle. CleanUp plays the wash sound only when the creature was dirty, then clears the flag; a
 * brain reset calls it.
 */
using UnityEngine;

public class KappaDirtyPetrol : KappaAction
{
    bool isDirty;
    KappaEmitterBridge emitter;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        emitter = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();
    }

    public override void OnBrainResetState()
    {
        base.OnBrainResetState();
        CleanUp();
    }

    public void GetDirty()
    {
        isDirty = true;
        emitter?.playLocalSfx("get_dirty");
        Appearance.debug.setColor(Color.black);
    }

    public void CleanUp()
    {
        Appearance.debug.hide();
        if (IsDirty()) {
            emitter?.playLocalSfx("wash");
        }
        isDirty = false;
    }

    public bool IsDirty() => isDirty;

    public override string stringify() => base.stringify() + " dirty ? " + isDirty;
}
