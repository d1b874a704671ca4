/*
 * Runs a Ticout from a PlayMaker state. On entry an async task waits the optional delay, builds
 * the Ticout once and caches it, and executes it with OnTicoutDone as the completion callback. If
 * a timeout is set and that same entry is still unfinished when it expires, completion is forced.
 * Subclasses supply CreateTicout and may override OnTicoutDone.
 */
using Cysharp.Threading.Tasks;

using HutongGames.PlayMaker;

using DalteLix.Tico;

using UnityEngine;

public abstract class FsmStateTicoutAction : TiniesFsmMaker
{
    private Ticout ticout;
    /// <summary>
    /// Incremented on each entry. The timeout compares against it, so a timer left over from an
    /// earlier entry does nothing once the state has been re-entered.
    /// </summary>
    private int entryCount;

    /// <summary>
    /// Delay in seconds before the ticout runs; zero or less runs it in the same frame.
    /// </summary>
    public FsmFloat delay = 0;
    /// <summary>
    /// Seconds before completion is forced; zero or less disables it.
    /// </summary>
    public FsmFloat timeout = 0;

    protected abstract Ticout CreateTicout();

    public sealed override void OnEnter()
    {
        base.OnEnter();
        OnEnterDelayed(delay.Value).Forget();
    }
    /// <summary>
    /// Sealed and empty, so subclasses cannot add exit handling, and the base OnExit is not called.
    /// </summary>
    public sealed override void OnExit() { }

    async UniTaskVoid OnEnterDelayed(float delay)
    {
        int entry = ++this.entryCount;
        if (delay > 0)
        {
            // Example: a delay of 1.5 gives 1500 ms. The wait is cancelled when the owner
            // GameObject is destroyed.
            await UniTask.Delay((int)(delay * 1000), cancellationToken: this.Owner.GetCancellationTokenOnDestroy());
        }
        if (this.ticout == null)
        {
            // Built on first use and reused on later entries, so CreateTicout is called again only
            // while it keeps returning null.
            this.ticout = CreateTicout();
        }
        if (this.ticout == null)
        {
            Debug.LogError($"FSM.ticout.action : no ticout created ? {Fsm.GameObject.name}:{this.GetType()}", this.Fsm.GameObject);
            // With nothing to run, the action completes at once instead of waiting.
            OnTicoutDone();
        }
        else
        {
            try
            {
                this.ticout.Execute(OnTicoutDone);
            }
            catch
            {
                // The catch only logs and does not finish the action; a positive timeout below is
                // then what ends it.
                Debug.LogError("failed to exec ticout : " + this.Fsm.Name, this.Fsm.GameObject);
            }

            /// handling timeout
            if (this.timeout.Value > 0)
            {
                // The timeout is converted to milliseconds before it is cast to int.
                await UniTask.Delay((int)(this.timeout.Value * 1000));
                // Only called if this entry of the state has not finished yet.
                if (entry == this.entryCount && !this.Finished)
                {
                    Debug.LogWarning(this.GetType() + " <color=red>IMPLEM ISSUE</color> : TIMEOUT");
                    OnTicoutDone();
                }
            }
        }
    }

    /// <summary>
    /// Overrides that skip the base call leave the action unfinished.
    /// </summary>
    protected virtual void OnTicoutDone()
    {
        this.Finish();
    }
}
