/*
 * Waits for an Animator's base layer to enter a named state and play through it once, then runs a
 * callback. call starts a fire-and-forget task tied to a fresh cancellation source. interrupt or
 * clear cancel that task, and isAnimating reports whether a source is still held. setup must
 * supply the animator first.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using System;
using System.Threading;

public class AnimatorStateWrapper
{
    private Animator animator;
    private CancellationTokenSource cts;
    private CancellationToken token;

    public AnimatorStateWrapper()
    {
    }

    public AnimatorStateWrapper setup(Animator animator)
    {
        this.animator = animator;
        return this;
    }

    public AnimatorStateWrapper call(string stateTarget, Action onCompletion = null)
    {
        cts = new CancellationTokenSource();
        token = cts.Token;
        process( stateTarget, onCompletion ).Forget();
        return this;
    }

    private async UniTaskVoid process(string stateTarget, Action onCompletion)
    {
        // The task keeps its own source and token, so a later call that replaces cts does not
        // change the token this run waits on.
        var source = cts;
        var ownToken = token;
        if( animator != null )
        {
            var state = animator.GetCurrentAnimatorStateInfo( 0 );
            // Cancellation is suppressed rather than thrown, and after interrupt the process
            // stops without running the callback.
            while( !state.IsName( stateTarget ) )
            {
                state = animator.GetCurrentAnimatorStateInfo( 0 );
                if( await UniTask.NextFrame( ownToken ).SuppressCancellationThrow() )
                    return;
            }

            // The run ends when normalizedTime reaches 1, or when it drops below the previous
            // frame's value, as a looping state does when it wraps (0.98 then 0.02).
            var running = true;
            float normTime = 0f;
            while( state.IsName( stateTarget ) && running )
            {
                state = animator.GetCurrentAnimatorStateInfo( 0 );
                if( normTime > state.normalizedTime )
                    running = false;
                normTime = state.normalizedTime;

                if( state.normalizedTime >= 1f )
                    running = false;

                if( await UniTask.NextFrame( ownToken ).SuppressCancellationThrow() )
                    return;
            }
        }
        // With no animator the callback runs at once. Cleanup runs only if no newer call has
        // replaced cts since this run began.
        onCompletion?.Invoke();
        if( cts == source )
            interrupt();
    }

    public void clear()
    {
        animator = null;
        interrupt();
    }

    public void interrupt()
    {
        if( cts != null )
        {
            cts.Cancel();
            cts.Dispose();
        }
        cts = null;
    }

    public bool isAnimating()
    {
        return cts != null;
    }
}
