/*
 * Forwards each call to an assigned ClipAnimotionController. When none is assigned, the sync calls
 * do nothing, the async calls complete at once and IsPlaying is false.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.Animotion;
using UnityEngine;

namespace DalteLix.Anify;

[System.Serializable]
public class ClipAnimotionControllerAdapter : UniversalAnimator
{
    [SerializeField] private ClipAnimotionController animotionController;

    public override void Reset()
    {
        animotionController?.Reset();
    }

    public override void SetFull()
    {
        // A progress of 1 is used as the clip's end point.
        animotionController?.SetProgress(1f);
    }

    public override void Play()
    {
        animotionController?.Play();
    }

    public override async UniTask PlayAsync(CancellationToken token)
    {
        if (IsProperlyConfigured()) await animotionController.PlayAsync(token);
    }


    public override void Rewind()
    {
        animotionController?.Rewind();
    }

    public override async UniTask RewindAsync(CancellationToken token)
    {
        if (IsProperlyConfigured()) await animotionController.RewindAsync(token);
    }

    public override bool IsPlaying()
    {
        return IsProperlyConfigured() && animotionController.IsPlaying();
    }

    public override bool IsProperlyConfigured()
    {
        return animotionController != null;
    }
}
