/*
 * Umbrella action whose Init also calls UnlockV2 on the brain's umbrella proxy.
 */
using DalteLix.PubSub;
using UnityEngine;
using UnityEngine.Serialization;

public class KappaToUseUmbrella2 : KappaToUseUmbrella
{
    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        brain.GetConcreteCapacityOfType<KappaUmbrellaProxy>().UnlockV2();
    }
}
