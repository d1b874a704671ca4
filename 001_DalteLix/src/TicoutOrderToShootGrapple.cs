/*
 * Shoots the grapple at a target. onDone is passed to the hook, so completion waits on it.
 */
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToShootGrapple : TicoutOrder
{
    public Transform target;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        brain.GetConcreteCapacityOfType<KappaToHook>()
            .ShootAt(target, onDone);
    }
}
