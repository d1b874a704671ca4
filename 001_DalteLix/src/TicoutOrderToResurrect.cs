/*
 * Brings a dead brain back to life and places it at a fixed position.
 */
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToResurrect : TicoutOrder
{
    public Vector2 position;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        brain.Resurrect();
        brain.position = position;

        onDone?.Invoke();
    }

    /// <summary>
    /// Inverts the base check, so only dead brains take this order.
    /// </summary>
    protected override bool CanReceiveOrder(BrainBase brain)
    {
        return brain.IsDead();
    }

}
