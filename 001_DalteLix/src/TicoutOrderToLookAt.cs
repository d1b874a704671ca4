/*
 * Makes the brain look at a fixed transform through its look-at capacity, then completes at once.
 */
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToLookAt : TicoutOrder
{
    public Transform target;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        KappaToLookAt kappaToLookAt = brain.GetConcreteCapacityOfType<KappaToLookAt>();
        kappaToLookAt.LookAt(target);

        onDone?.Invoke();
    }
}
