/*
 * On entry, marks a brain dirty with the liquid chosen in liquidType. For water, it cleans all
 * three kinds of dirt instead. Brains without the matching capacity are skipped through the
 * null-conditional calls, and nothing happens while a brain stays inside.
 */
using UnityEngine;

public class OisterSetDirty
    : OisterActor<BrainBase>
{
    public enum FluidType
    {
        none,
        water,
        melasse,
        petrol,
        mud,
    }
    public FluidType liquidType;
    float originTop;

    protected override void setupInternal() {
        base.setupInternal();
        // The box transform's y plus half the box height. For example, y 2 with height 4 gives 4.
        originTop = Bbox.transform.position.y + Bbox.getBoxSize().y *0.5f;
    }


    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);

        // none matches no case, so it has no effect.
        switch (liquidType)
        {
            case FluidType.melasse :
                brain.GetConcreteCapacityOfType<KappaDirtyMelasse>()?.GetDirty();
                break;
            case FluidType.petrol :
                brain.GetConcreteCapacityOfType<KappaDirtyPetrol>()?.GetDirty(); 
                break;
            case FluidType.mud :
                brain.GetConcreteCapacityOfType<KappaDirtyMud>()?.GetDirty();
                break;
            case FluidType.water :
                brain.GetConcreteCapacityOfType<KappaDirtyMelasse>()?.CleanUp();
                brain.GetConcreteCapacityOfType<KappaDirtyPetrol>()?.CleanUp();
                brain.GetConcreteCapacityOfType<KappaDirtyMud>()?.CleanUp();
                break;
        }
    }

    protected override void ActOn(BrainBase brain)
    {
    }

    // agir toujours
    protected override bool CanActOn(BrainBase brain)
    {
        return true;
    }
}
