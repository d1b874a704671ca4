/*
 * Ends the brain's look-at through its look-at capacity, then completes at once.
 */
using DalteLix.Tico;

[System.Serializable]
public class TicoutOrderToStopLooking : TicoutOrder
{
    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        KappaToLookAt kappaToLookAt = brain.GetConcreteCapacityOfType<KappaToLookAt>();
        kappaToLookAt.StopLooking();

        onDone?.Invoke();
    }
}
