/*
 * Clears the brain's meta routine by setting it to null, then completes at once.
 */
using DalteLix.Tico;

[System.Serializable]
public class TicoutOrderToKillMetaRoutine : TicoutOrder
{
    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        brain.GetConcreteCapacityOfType<KappaController>().SetMetaRoutine(null);

        onDone?.Invoke();
    }
}
