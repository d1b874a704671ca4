/*
 * Fires a named trigger through the brain's appearance, then completes at once.
 */
using DalteLix.Tico;

[System.Serializable]
public class TicoutOrderToSetAnimatorTrigger : TicoutOrder
{
    public string parameter;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        brain.Appearance.SetTrigger(parameter);

        onDone?.Invoke();
    }
}
