// Stand-in for Cysharp UniTask's destroy-bound cancellation (GetCancellationTokenOnDestroy, RegisterRaiseCancelOnDestroy): a plain working replacement over MonoBehaviour.destroyCancellationToken.
using System;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class CancellationTokenExtensions
    {
        public static CancellationToken GetCancellationTokenOnDestroy(this GameObject gameObject)
        {
            AsyncDestroyTrigger trigger = gameObject.GetComponent<AsyncDestroyTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<AsyncDestroyTrigger>();
            }
            return trigger.destroyCancellationToken;
        }

        public static CancellationToken GetCancellationTokenOnDestroy(this Component component)
        {
            return component is MonoBehaviour behaviour ? behaviour.destroyCancellationToken : component.gameObject.GetCancellationTokenOnDestroy();
        }

        public static void RegisterRaiseCancelOnDestroy(this CancellationTokenSource cts, Component component)
        {
            component.GetCancellationTokenOnDestroy().Register(() =>
            {
                try
                {
                    cts.Cancel();
                }
                catch (ObjectDisposedException)
                {
                }
            });
        }
    }

    internal sealed class AsyncDestroyTrigger : MonoBehaviour
    {
    }
}
