/*
 * Rewinds the controller's clip asynchronously. onDone runs only when RewindAsync finishes, while
 * Execute returns at once because the task is fire-and-forget.
 */
using System;
using Cysharp.Threading.Tasks;
using DalteLix.Animotion;
using DalteLix.Tico;

[Serializable]
public class TicoutRewindClipAnimotionController : Ticout
{
    public ClipAnimotionController controller;
    override public void Execute(Action onDone) {
        RewindAnimationAndExecute(onDone).Forget();
    }

    private async UniTaskVoid RewindAnimationAndExecute(Action callback){
        await controller.RewindAsync();
        callback?.Invoke();
    }
}
