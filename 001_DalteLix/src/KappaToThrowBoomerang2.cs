/*
 * Boomerang throw whose Init also calls UnlockV2 on the brain's pickaxe proxy.
 */
using DalteLix.PubSub;
using UnityEngine;
using UnityEngine.Serialization;

public class KappaToThrowBoomerang2 : KappaToThrowBoomerang
{
    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        brain.GetConcreteCapacityOfType<KappaPickaxeProxy>().UnlockV2();
    }
}
