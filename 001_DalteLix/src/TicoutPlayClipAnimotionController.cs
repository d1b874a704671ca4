/*
 * Plays the controller's clip asynchronously and calls onDone only after PlayAsync completes.
 * Execute returns immediately because the task is started with Forget.
 */
using System;
using Cysharp.Threading.Tasks;
using DalteLix.Animotion;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutPlayClipAnimotionController : Ticout
{
    public ClipAnimotionController controller;
    override public void Execute(Action onDone) {
        PlayAnimationAndExecute(onDone).Forget();
    }

    private async UniTaskVoid PlayAnimationAndExecute(Action callback){
        await controller.PlayAsync();
        callback?.Invoke();
    }
}
