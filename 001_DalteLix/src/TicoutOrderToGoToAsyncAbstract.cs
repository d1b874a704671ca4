/*
 * Works like the synchronous go-to, but the destination is awaited. OrderTo returns before any
 * movement starts, and onDone runs only after the brain arrives.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public abstract class TicoutOrderToGoToAsyncAbstract : TicoutOrderToGoToSandbox
{
    protected abstract UniTask<Transform> GetDestination(BrainBase brain);

    protected sealed override void OrderTo(BrainBase brain, System.Action onDone)
    {
        // Group and formation resets happen at once, before the await.
        base.OrderTo(brain, onDone);

        OrderToAsync(brain, onDone).Forget();
    }

    async UniTaskVoid OrderToAsync(BrainBase brain, System.Action onDone)
    {
        Transform destination = await GetDestination(brain);

        OrderToGoTo(brain, destination, DestinationIsRecyclabe(), onDone);
    }

    protected virtual bool DestinationIsRecyclabe()
    {
        return false;
    }
}
