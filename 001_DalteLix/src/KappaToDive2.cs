/*
 * Diver version with dashing allowed: it turns CanDash on and unlocks the second version of the
 * diving mask during Init, keeping the base maximum dash level of 0.
 */
using UnityEngine;

public class KappaToDive2 : KappaToDive
{
    DataJobDiver parameters;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataJobDiver>();
        brain.GetConcreteCapacityOfType<KappaDivingMaskProxy>().UnlockV2();
    }

    protected override bool CanDash() => true;
}
