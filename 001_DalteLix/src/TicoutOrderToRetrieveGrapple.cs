/*
 * Pulls back the brain's grapple through its hook capacity, then completes at once.
 */
using DalteLix.Tico;

[System.Serializable]
public class TicoutOrderToRetrieveGrapple : TicoutOrder
{
    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        brain.GetConcreteCapacityOfType<KappaToHook>().Retrieve();

        onDone?.Invoke();
    }
}
