/*
 * Marks the brain playable or not from the inspector value, then completes.
 */
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToSetPlayable : TicoutOrder
{
    public bool value;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        brain.SetPlayable(value);

        onDone?.Invoke();
    }
}
