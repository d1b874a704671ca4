/*
 * Shows a fill image at its start value, plays the visible animation, waits 1.5 seconds, sets the
 * target fill, then plays the hide animation.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;


public class ResurrectionPartUnlockFeedback : TinyObjectUi
{
    [SerializeField] Image image;

    protected override void setupInternal()
    {
        base.setupInternal();

        enableParentCanvas();
        // Starts hidden, so the first play shows the unit.
        appearance.SetBool("visible", false);
    }

    /// <summary>
    /// Only the normalized parts of the tuples are used; each animation step is awaited through its
    /// completion callback before the next one.
    /// </summary>
    public async UniTask PlayUnlockAnimation((int count, float normalized) initial, (int count, float normalized) target)
    {
        image.fillAmount = initial.normalized;

        bool token = false;
        appearance.playBoolAnimation("visible", true, "visible", 0, ()=>token=true);
        await UniTask.WaitUntil(()=>token);
        await UniTask.Delay(1500);

        image.fillAmount = target.normalized;

        token = false;
        appearance.playBoolAnimation("visible", false, "visible", 0, ()=>token=true);
        await UniTask.WaitUntil(()=>token);
    }
}
