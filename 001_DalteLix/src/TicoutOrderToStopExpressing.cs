/*
 * Stops whatever the brain is expressing, if it has the express capacity, then completes.
 */
using DalteLix.Tico;

[System.Serializable]
public class TicoutOrderToStopExpressing : TicoutOrder
{
    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        KappaToExpress kappaToExpress = brain.GetConcreteCapacityOfType<KappaToExpress>();
        kappaToExpress?.Stop();

        onDone?.Invoke();
    }
}
