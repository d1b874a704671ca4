/*
 * Drives a Unity Animator layer through one bool parameter: Play sets it true and Rewind sets it
 * false, so the controller's transitions move between an origin state and a final state. PlayAsync
 * and RewindAsync set the bool, then poll every Update until the layer's current state matches the
 * target name. The wait ends early if the caller's token is cancelled or the animator is
 * destroyed. Reset and SetFull skip transitions and jump straight to a state.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace DalteLix.Anify;

[System.Serializable]
public class AnimatorAdapter : UniversalAnimator
{
    [SerializeField] private Animator animator;
    [SerializeField, AnimatorBool(nameof(animator))] private string boolParameter;
    /// <summary>
    /// SetBool is given this integer id rather than the string, so it must correspond to
    /// boolParameter or the wrong parameter (or none) is set.
    /// </summary>
    [SerializeField, HashOf(nameof(boolParameter))] private int boolParameterHash;
    [SerializeField, AnimatorLayer(nameof(animator))] private int layer;
    [SerializeField, AnimatorState(nameof(animator), nameof(layer))] private string originStateName;

    [SerializeField, AnimatorState(nameof(animator), nameof(layer))]
    private string finalStateName;

    public override void Reset()
    {
        // Nothing happens while the animator's object is inactive or the component disabled, so
        // the jump is not queued for later.
        if (!IsProperlyConfigured() || !animator.isActiveAndEnabled)
        {
            return;
        }

        animator.Play(originStateName, layer);
        // Evaluating with zero delta applies the jump in this frame, so state queries right after
        // this see the origin state.
        animator.Update(0f);
    }

    public override void SetFull()
    {
        if (!IsProperlyConfigured() || !animator.isActiveAndEnabled)
        {
            return;
        }

        animator.Play(finalStateName, layer);
        animator.Update(0f);
    }

    public override async UniTask PlayAsync(CancellationToken token)
    {
        Play();

        if (!IsProperlyConfigured())
        {
            return;
        }

        // If the layer is still in the final state when polling starts, the wait ends at once.
        await UniTask.WaitUntil(() => HasReached(finalStateName), PlayerLoopTiming.Update,
            CancellationTokenSource.CreateLinkedTokenSource(token, animator.GetCancellationTokenOnDestroy()).Token);
    }


    public override void Play()
    {
        // Skipped when no animator is assigned or it was destroyed; the await below is skipped in
        // that case too.
        if (IsProperlyConfigured())
        {
            animator.SetBool(boolParameterHash, true);
        }
    }

    public override async UniTask RewindAsync(CancellationToken token)
    {
        Rewind();

        if (!IsProperlyConfigured())
        {
            return;
        }

        await UniTask.WaitUntil(() => HasReached(originStateName), PlayerLoopTiming.Update,
            CancellationTokenSource.CreateLinkedTokenSource(token, animator.GetCancellationTokenOnDestroy()).Token);
    }


    public override void Rewind()
    {
        if (IsProperlyConfigured())
        {
            animator.SetBool(boolParameterHash, false);
        }
    }


    private bool HasReached(string stateName)
    {
        return animator.GetCurrentAnimatorStateInfo(layer).IsName(stateName);
    }

    public override bool IsPlaying()
    {
        if (!IsProperlyConfigured())
        {
            return false;
        }

        var stateInfo = animator.GetCurrentAnimatorStateInfo(layer);

        // This is true in any third state, such as an intermediate one between origin and final.
        return !stateInfo.IsName(originStateName) && !stateInfo.IsName(finalStateName);
    }

    public override bool IsProperlyConfigured()
    {
        return animator != null;
    }
}
