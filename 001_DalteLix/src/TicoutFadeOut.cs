/*
 * Awaits the global Fader's FadeOut and calls onDone only when it finishes. Execute returns at
 * once because the task is fire-and-forget.
 */
using System;
using Cysharp.Threading.Tasks;
using DalteLix.Singleton;
using DalteLix.Tico;

public class TicoutFadeOut : Ticout
{
    override public void Execute(Action onDone) {
        FadeOut(onDone).Forget();
    }

    async UniTaskVoid FadeOut(Action onDone) {
        await DalteLix.Fader.Fader.instance.FadeOut();
        onDone?.Invoke();
    }
}
