/*
 * Runs an optional callback after a delay. waitTime starts the wait without blocking and returns
 * this, so calls can be chained.
 */
using UnityEngine;
using System;
using Cysharp.Threading.Tasks;

public class WaiterAbstract
{
    protected Action onCompletion;

    public WaiterAbstract(Action onCompletion = null)
    {
        this.onCompletion = onCompletion;
    }

    public WaiterAbstract waitTime( float time )
    {
        wrappingTime( time ).Forget();
        return this;
    }

    private async UniTaskVoid wrappingTime(float time)
    {
        // Seconds are turned into whole milliseconds rounded down, so 1.2345 gives 1234. Each
        // waitTime call fires the callback once more.
        await UniTask.Delay( Mathf.FloorToInt( time * 1000f ) );
        onCompletion?.Invoke();
    }
}
