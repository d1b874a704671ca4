/*
 * One-shot feedback that, when triggered, resets its clips, plays them, and hides itself once
 * playback finishes.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Animotion;
using UnityEngine;

public abstract class OneShotAnimotionFeedback : OneShotFeedback
{
    [SerializeField] ClipAnimotionController[] clips;

    ClipsPlayer player;

    protected override void build()
    {
        base.build();
        player = new ClipsPlayer(clips);
    }

    public override void Trigger()
    {
        base.Trigger();
        PlayClipsAndHide().Forget();
    }

    async UniTaskVoid PlayClipsAndHide()
    {
        // Resetting first makes a retrigger start the clips from the beginning.
        player.Reset();
        await player.Play();
        Hide();
    }

    public override void Hide()
    {
        // Ongoing player tasks are stopped before base hiding, both after playback and when Hide
        // is called directly.
        player.StopAllOnGoingTasks();
        base.Hide();
    }
}
