/*
 * Takes the brain out of its group if it has the recruit capacity, then completes.
 */
using DalteLix.Tico;

[System.Serializable]
public class TicoutOrderToQuitGroup : TicoutOrder
{
    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        brain.GetConcreteCapacityOfType<KappaToRecruit>()?.LeaveGroup();

        onDone?.Invoke();
    }
}
