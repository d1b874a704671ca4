/*
 * Holds one UniversalAnimator by reference, and the inspector can pick its concrete adapter type.
 * Each method forwards to it, and with none set the sync calls do nothing, the async calls
 * complete at once and IsPlaying returns false.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using MackySoft.SerializeReferenceExtensions;
using UnityEngine;

namespace DalteLix.Anify;

public class UniversalAnimatorComponent : MonoBehaviour
{
    [SerializeField]
    [SerializeReference]
    [SubclassSelector]
    private UniversalAnimator universalAnimator;

    /// <summary>
    /// Unity also calls a MonoBehaviour method named Reset in the editor when the component is
    /// added or reset, so that call reaches the animator too.
    /// </summary>
    public void Reset()
    {
        universalAnimator?.Reset();
    }

    public void SetFull()
    {
        universalAnimator?.SetFull();
    }

    public void Play()
    {
        universalAnimator?.Play();
    }

    public async UniTask PlayAsync()
    {
        if (universalAnimator != null) await universalAnimator.PlayAsync();
    }

    public async UniTask PlayAsync(CancellationToken token)
    {
        if (universalAnimator != null) await universalAnimator.PlayAsync(token);
    }

    public void Rewind()
    {
        universalAnimator?.Rewind();
    }

    public async UniTask RewindAsync()
    {
        if (universalAnimator != null) await universalAnimator.RewindAsync();
    }

    public async UniTask RewindAsync(CancellationToken token)
    {
        if (universalAnimator != null) await universalAnimator.RewindAsync(token);
    }

    public bool IsPlaying()
    {
        return universalAnimator?.IsPlaying() ?? false;
    }
}
