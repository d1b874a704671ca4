// Stand-in for Cysharp UniTask's task extensions (Forget, SuppressCancellationThrow, AttachExternalCancellation, ToUniTask on coroutines and async operations, AsUniTask on tasks): a plain working replacement; waits are polled on the engine stand-in's loop, so continuations run on its thread.
using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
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

        public static void Forget<T>(this UniTask<T> task)
        {
            Promise<T> source = task.Source;
            source?.OnCompleted(() =>
            {
                if (source.Status == UniTaskStatus.Faulted)
                {
                    Debug.LogException(source.Error);
                }
            });
        }

        public static UniTask<(bool IsCanceled, T Result)> SuppressCancellationThrow<T>(this UniTask<T> task)
        {
            Promise<T> source = task.Source;
            if (source == null)
            {
                return new UniTask<(bool IsCanceled, T Result)>((false, task.GetAwaiter().GetResult()));
            }
            Promise<(bool, T)> promise = new Promise<(bool, T)>();
            source.OnCompleted(() =>
            {
                if (source.Status == UniTaskStatus.Faulted)
                {
                    promise.TrySetException(source.Error);
                }
                else
                {
                    bool canceled = source.Status == UniTaskStatus.Canceled;
                    promise.TrySetResult((canceled, canceled ? default : source.GetResult()));
                }
            });
            return new UniTask<(bool IsCanceled, T Result)>(promise);
        }

        public static UniTask AttachExternalCancellation(this UniTask task, CancellationToken cancellationToken)
        {
            return Discard(Unit(task).AttachExternalCancellation(cancellationToken));
        }

        static async UniTask<bool> Unit(UniTask task)
        {
            await task;
            return true;
        }

        static async UniTask Discard<T>(UniTask<T> task)
        {
            await task;
        }

        public static UniTask ToUniTask(this IEnumerator enumerator, MonoBehaviour coroutineRunner)
        {
            Promise promise = new Promise();
            coroutineRunner.StartCoroutine(RunCoroutine(enumerator, promise));
            return new UniTask(promise);
        }

        static IEnumerator RunCoroutine(IEnumerator enumerator, Promise promise)
        {
            yield return enumerator;
            promise.TrySetResult();
        }

        public static UniTask ToUniTask(this AsyncOperation asyncOperation, IProgress<float> progress = null, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return UniTask.WaitUntil(() =>
            {
                progress?.Report(asyncOperation.progress);
                return asyncOperation.isDone;
            }, timing, cancellationToken);
        }

        public static UniTask.Awaiter GetAwaiter(this AsyncOperation asyncOperation)
        {
            return asyncOperation.ToUniTask().GetAwaiter();
        }

        /// <summary>
        /// This stub has no useCurrentSynchronizationContext parameter, which the library's
        /// AsUniTask overloads take.
        /// </summary>
        public static UniTask AsUniTask(this Task task)
        {
            return Discard(task.AsUniTask<bool>(() => true));
        }

        public static UniTask<T> AsUniTask<T>(this Task<T> task)
        {
            return task.AsUniTask<T>(() => task.Result);
        }

        static UniTask<T> AsUniTask<T>(this Task task, Func<T> result)
        {
            Promise<T> promise = new Promise<T>();
            UniTask.WaitUntil(() => task.IsCompleted).Source.OnCompleted(() =>
            {
                if (task.IsCanceled)
                {
                    promise.TrySetCanceled();
                }
                else if (task.IsFaulted)
                {
                    promise.TrySetException(task.Exception.InnerExceptions.Count == 1 ? task.Exception.InnerException : task.Exception);
                }
                else
                {
                    promise.TrySetResult(result());
                }
            });
            return new UniTask<T>(promise);
        }
    }
}
