/*
 * Base for orders sent to a brain picked by a selector. Execute resolves the brain and checks that
 * it may take the order. It then calls the subclass's OrderTo, and when that reports completion it
 * may flip the brain's visual before calling onDone. Each early exit still calls onDone.
 */
using DalteLix.Tico;
using UnityEngine;

public abstract class TicoutOrder : Ticout
{
    public enum Flip
    {
        Right,
        Left,
    }

    public BrainSelector brainToOrder;

    public bool overrideFlip;

    [VisibleWhenBool(nameof(overrideFlip), true)]
    public Flip flip;

    public sealed override void Execute(System.Action onDone)
    {
        BrainBase brain = null;

        try
        {
            brain = brainToOrder.Get();
        }
        catch { Debug.LogError("TicoutOrder: failed to solve brain selector"); }

        if(brain is null)
        {
            Debug.LogWarning("[inte] Can't order null, brainToOrder returned null");
            onDone?.Invoke();
            return;
        }

        if(!CanReceiveOrder(brain))
        {
            Debug.LogWarning($"Can't order brain: {brain}");
            onDone?.Invoke();
            return;
        }

        OrderTo(brain, () =>
        {
            OnOrderExecutedBy(brain);
            onDone?.Invoke();
        });
    }
    
    protected abstract void OrderTo(BrainBase brain, System.Action onDone);

    /// <summary>
    /// By default only live brains take orders; subclasses may change this test.
    /// </summary>
    protected virtual bool CanReceiveOrder(BrainBase brain)
    {
        return brain.IsAlive();
    }

    void OnOrderExecutedBy(BrainBase brain)
    {
        if(overrideFlip)
        {
            // Left passes true to FlipVisual and Right passes false.
            bool value = flip == Flip.Left;
            FlipVisualOf(brain, value);
        }
    }

    void FlipVisualOf(BrainBase brain, bool value)
    {
        brain?.Appearance?.FlipVisual(value);
    }

}
