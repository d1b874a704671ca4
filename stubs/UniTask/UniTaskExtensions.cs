// Stand-in for Cysharp UniTask's task extensions (Forget, SuppressCancellationThrow, AttachExternalCancellation): a plain working replacement, written from the game's callers.
using System;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        public static void Forget(this UniTask task)
        {
            Promise source = task.Source;
            source?.OnCompleted(() =>
            {
                if (source.Status == UniTaskStatus.Faulted)
                {
                    Debug.LogException(source.Error);
                }
            });
        }

        public static UniTask<bool> SuppressCancellationThrow(this UniTask task)
        {
            Promise source = task.Source;
            if (source == null)
            {
                return new UniTask<bool>(false);
            }
            Promise<bool> promise = new Promise<bool>();
            source.OnCompleted(() =>
            {
                if (source.Status == UniTaskStatus.Faulted)
                {
                    promise.TrySetException(source.Error);
                }
                else
                {
                    promise.TrySetResult(source.Status == UniTaskStatus.Canceled);
                }
            });
            return new UniTask<bool>(promise);
        }

        public static UniTask<T> AttachExternalCancellation<T>(this UniTask<T> task, CancellationToken cancellationToken)
        {
            Promise<T> source = task.Source;
            if (!cancellationToken.CanBeCanceled || (source != null && source.Status != UniTaskStatus.Pending))
            {
                return task;
            }
            Promise<T> promise = new Promise<T>();
            if (cancellationToken.IsCancellationRequested)
            {
                promise.TrySetCanceled(cancellationToken);
                return new UniTask<T>(promise);
            }
            if (source == null)
            {
                return task;
            }
            CancellationTokenRegistration registration = cancellationToken.Register(() => promise.TrySetCanceled(cancellationToken));
            source.OnCompleted(() =>
            {
                registration.Dispose();
                if (source.Status == UniTaskStatus.Succeeded)
                {
                    promise.TrySetResult(source.GetResult());
                }
                else
                {
                    promise.TrySetException(source.Error);
                }
            });
            return new UniTask<T>(promise);
        }
    }
}
