/*
 * On/off feedback that plays its clips when turned on. When turned off, it rewinds them first and
 * only then runs the base Off.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Animotion;
using UnityEngine;

public abstract class OnOffAnimotionFeedback : OnOffFeedback
{
    [SerializeField] ClipAnimotionController[] clips;

    ClipsPlayer player;

    protected override void build()
    {
        base.build();
        player = new ClipsPlayer(clips);
    }

    public override void On()
    {
        base.On();
        player.Play().Forget();
    }

    public override void Off()
    {
        // Off on an inactive feedback does nothing.
        if (!active) return;

        RewindClipsAndHide().Forget();
    }

    async UniTaskVoid RewindClipsAndHide()
    {
        // The base Off runs only after the rewind completes, so the visuals finish rewinding
        // before hiding.
        await player.Rewind();
        base.Off();
    }
}
