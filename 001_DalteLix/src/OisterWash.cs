/*
 * Cleans melasse or petrol dirt from brains that enter, depending on liquidType, and does nothing
 * while they stay inside.
 */
using System;

[Obsolete("oister set dirty instead")]
public class OisterWash : OisterActor<BrainBase>
{
    public OisterSetDirty.FluidType liquidType;

    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);

        // Only melasse and petrol lead to a cleanup. none, water and mud do nothing here.
        switch (liquidType)
        {
            case OisterSetDirty.FluidType.melasse : brain.GetConcreteCapacityOfType<KappaDirtyMelasse>()?.CleanUp(); break;
            case OisterSetDirty.FluidType.petrol : brain.GetConcreteCapacityOfType<KappaDirtyPetrol>()?.CleanUp(); break;
        }
    }

    protected override void ActOn(BrainBase brain)
    {
    }

    protected override bool CanActOn(BrainBase brain)
    {
        return true;
    }
}
