/*
 * Makes the brain disband its group if it has the recruit capacity, then completes at once.
 */
using DalteLix.Tico;

[System.Serializable]
public class TicoutOrderToDisband : TicoutOrder
{
    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        KappaToRecruit kappaToRecruit = brain.GetConcreteCapacityOfType<KappaToRecruit>();

        kappaToRecruit?.Disband();

        onDone?.Invoke();
    }
}
