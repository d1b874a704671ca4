/*
 * Sets a named bool parameter through the brain's appearance, then completes.
 */
using DalteLix.Tico;

[System.Serializable]
public class TicoutOrderToSetAnimatorBool : TicoutOrder
{
    public string parameter;

    public bool value;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        brain.Appearance.SetBool(parameter, value);

        onDone?.Invoke();
    }
}
