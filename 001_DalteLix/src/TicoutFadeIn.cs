/*
 * Awaits the global Fader's FadeIn and only then calls onDone. Execute itself returns immediately
 * because the task is fire-and-forget.
 */
using System;
using Cysharp.Threading.Tasks;
using DalteLix.Singleton;
using DalteLix.Tico;

[Serializable]
public class TicoutFadeIn : Ticout
{
    override public void Execute(Action onDone) {
        FadeIn(onDone).Forget();
    }

    async UniTaskVoid FadeIn(Action onDone) {
        await DalteLix.Fader.Fader.instance.FadeIn();
        onDone?.Invoke();
    }
}
