/*
 * Selection feedback that plays its clips on On. On Off, it rewinds them before calling the base
 * Off.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Animotion;
using UnityEngine;

public abstract class SelectionAnimotionFeedback : SelectionFeedback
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
        // This Off has no active check, so each call starts a rewind, followed by the base Off.
        RewindClipsAndHide().Forget();
    }

    async UniTaskVoid RewindClipsAndHide()
    {
        await player.Rewind();
        base.Off();
    }
}
