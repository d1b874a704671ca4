/*
 * A displayable that marks a lost member. On every late update it turns an arrow toward its
 * target, and a fill animation shows how much time is left. On display the fill restarts, or is
 * frozen at zero when the duration is negative, and the component joins Chronos so the fill
 * follows the time scale. An async watcher sets the animator's "stressed" flag once fill progress
 * reaches 0.7. Hiding cancels the watcher, clears the flag, leaves Chronos, and after the base
 * hide resets the arrow angle.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.Animotion;
using DalteLix.Chronos;
using DalteLix.Displayable;
using DalteLix.Singleton;
using UnityEngine;


public class LostTinyFeedback : PersistentDisplayable, IChronide
{
    [SerializeField]
    private Transform arrowPivot;
    [SerializeField]
    private ClipAnimotionController fillAnim;
    [SerializeField]
    private Animator animator;

    private CancellationTokenSource cts;

    private bool noFill;

    public void SetDuration(float value) 
    {
        fillAnim.duration = value;
        // A negative value, such as the -1 the killer sends when distance death is locked, means
        // there is no countdown to show.
        noFill = value < 0;
    }

    void IChronide.SetTimeScale(float value, float variationRate)
    {
        fillAnim.SetTimeScale(value);
    }

    protected override void LastPostLateUpdate()
    {
        base.LastPostLateUpdate();
        // For a target straight above, toTarget is (0,1), and the signed angle from right gives 90
        // degrees.
        var toTarget = (Vector2)(target.position - transform.position).normalized;
        arrowPivot.localEulerAngles = new Vector3(
            arrowPivot.localRotation.x,
            arrowPivot.localRotation.y,
            Vector2.SignedAngle(Vector2.right, toTarget)
        );

    }

    #region absolutio

    public override UniTask DisplayAsyncAt(Transform target)
    {
        UniTask task = base.DisplayAsyncAt(target);
        fillAnim.Reset();
        fillAnim.Play();

        if (noFill)
        {
            fillAnim.Pause();
            // With progress held at 0, the 0.7 threshold is never reached, so stressed never turns
            // on.
            fillAnim.SetProgress(0);
        }

        Chronos.instance.Subscribe(this);
        ActivateStressModeWhenAlmostNoMoreTime().Forget();

        return task;
    }

    private async UniTaskVoid ActivateStressModeWhenAlmostNoMoreTime()
    {
        cts = new CancellationTokenSource();
        // The token lets HideAsync cancel this wait, so stressed cannot be set after the feedback
        // is hidden.
        await UniTask.WaitUntil(() => fillAnim.GetProgress() >= 0.7f, PlayerLoopTiming.Update, cts.Token);
        animator.SetBool("stressed", true);
    }

    public override async UniTask HideAsync()
    {
        cts?.Cancel();
        cts?.Dispose();
        animator.SetBool("stressed", false);
        Chronos.instance.Unsubscribe(this);
        await base.HideAsync();
        arrowPivot.localEulerAngles = new Vector3(
            arrowPivot.localRotation.x,
            arrowPivot.localRotation.y,
            0
        );
    }
    #endregion

}
