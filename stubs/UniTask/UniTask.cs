// Stand-in for Cysharp UniTask's UniTask, UniTask<T> and their statics: a plain working replacement, written from the game's callers; waits are counted in the engine stand-in's frames and time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Cysharp.Threading.Tasks.CompilerServices;
using UnityEngine;
using UnityEngine.StandIn;

namespace Cysharp.Threading.Tasks
{
    public enum UniTaskStatus
    {
        Pending = 0,
        Succeeded = 1,
        Faulted = 2,
        Canceled = 3
    }

    public enum PlayerLoopTiming
    {
        Initialization = 0,
        LastInitialization = 1,
        EarlyUpdate = 2,
        LastEarlyUpdate = 3,
        FixedUpdate = 4,
        LastFixedUpdate = 5,
        PreUpdate = 6,
        LastPreUpdate = 7,
        Update = 8,
        LastUpdate = 9,
        PreLateUpdate = 10,
        LastPreLateUpdate = 11,
        PostLateUpdate = 12,
        LastPostLateUpdate = 13,
        TimeUpdate = 14,
        LastTimeUpdate = 15
    }

    public enum DelayType
    {
        DeltaTime,
        UnscaledDeltaTime,
        Realtime
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        readonly Promise source;

        internal UniTask(Promise source)
        {
            this.source = source;
        }

        internal Promise Source => source;

        public UniTaskStatus Status => source == null ? UniTaskStatus.Succeeded : source.Status;

        public Awaiter GetAwaiter()
        {
            return new Awaiter(source);
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Promise source;

            internal Awaiter(Promise source)
            {
                this.source = source;
            }

            public bool IsCompleted => source == null || source.Status != UniTaskStatus.Pending;

            public void GetResult()
            {
                source?.ThrowIfFailed();
            }

            public void OnCompleted(Action continuation)
            {
                if (source == null)
                {
                    continuation();
                }
                else
                {
                    source.OnCompleted(continuation);
                }
            }

            public void UnsafeOnCompleted(Action continuation)
            {
                OnCompleted(continuation);
            }
        }

        public static UniTask CompletedTask => default;

        public static UniTask FromCanceled(CancellationToken cancellationToken = default)
        {
            Promise promise = new Promise();
            promise.TrySetCanceled(cancellationToken);
            return new UniTask(promise);
        }

        public static UniTask<T> FromResult<T>(T value)
        {
            return new UniTask<T>(value);
        }

        public static UniTask Never(CancellationToken cancellationToken)
        {
            return Wait(PlayerLoopTiming.Update, cancellationToken, () => false);
        }

        public static UniTask<T> Never<T>(CancellationToken cancellationToken)
        {
            Promise<T> promise = new Promise<T>();
            Never(cancellationToken).Source.OnCompleted(() => promise.TrySetCanceled(cancellationToken));
            return new UniTask<T>(promise);
        }

        public static UniTask Yield(PlayerLoopTiming timing = PlayerLoopTiming.Update)
        {
            return Wait(timing, default, () => true);
        }

        public static UniTask Yield(CancellationToken cancellationToken)
        {
            return Wait(PlayerLoopTiming.Update, cancellationToken, () => true);
        }

        public static UniTask NextFrame(CancellationToken cancellationToken = default)
        {
            return NextFrame(PlayerLoopTiming.Update, cancellationToken);
        }

        public static UniTask NextFrame(PlayerLoopTiming timing, CancellationToken cancellationToken = default)
        {
            int startFrame = Time.frameCount;
            return Wait(timing, cancellationToken, () => Time.frameCount != startFrame);
        }

        public static UniTask DelayFrame(int delayFrameCount, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            int startFrame = Time.frameCount;
            return Wait(delayTiming, cancellationToken, () => Time.frameCount - startFrame >= delayFrameCount);
        }

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return WaitForSeconds(millisecondsDelay / 1000f, ignoreTimeScale, delayTiming, cancellationToken);
        }

        public static UniTask Delay(int millisecondsDelay, DelayType delayType, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            // Every delayType other than DeltaTime is counted here from Time.unscaledDeltaTime
            // frame by frame. So Realtime is not timed by a stopwatch as it is in the library.
            return WaitForSeconds(millisecondsDelay / 1000f, delayType != DelayType.DeltaTime, delayTiming, cancellationToken);
        }

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return WaitForSeconds((float)delayTimeSpan.TotalSeconds, ignoreTimeScale, delayTiming, cancellationToken);
        }

        public static UniTask Delay(TimeSpan delayTimeSpan, DelayType delayType, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return WaitForSeconds((float)delayTimeSpan.TotalSeconds, delayType != DelayType.DeltaTime, delayTiming, cancellationToken);
        }

        public static UniTask WaitForSeconds(float duration, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            int startFrame = Time.frameCount;
            float elapsed = 0f;
            return Wait(delayTiming, cancellationToken, () =>
            {
                if (Time.frameCount == startFrame)
                {
                    return false;
                }
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                return elapsed >= duration;
            });
        }

        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return Wait(timing, cancellationToken, predicate);
        }

        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return Wait(timing, cancellationToken, () => !predicate());
        }

        public static UniTask WaitForEndOfFrame(CancellationToken cancellationToken = default)
        {
            return Wait(PlayerLoopTiming.LastPostLateUpdate, cancellationToken, () => true);
        }

        public static UniTask WaitForEndOfFrame(MonoBehaviour coroutineRunner, CancellationToken cancellationToken = default)
        {
            // coroutineRunner is ignored in this stub. The library starts a coroutine on it that
            // yields WaitForEndOfFrame.
            return WaitForEndOfFrame(cancellationToken);
        }

        public static UniTask WhenAll(IEnumerable<UniTask> tasks)
        {
            return WhenAll(tasks.ToArray());
        }

        public static UniTask WhenAll(params UniTask[] tasks)
        {
            Promise promise = new Promise();
            int remaining = tasks.Length;
            if (remaining == 0)
            {
                return CompletedTask;
            }
            foreach (UniTask task in tasks)
            {
                Promise source = task.source;
                if (source == null)
                {
                    if (--remaining == 0)
                    {
                        promise.TrySetResult();
                    }
                    continue;
                }
                source.OnCompleted(() =>
                {
                    if (source.Status != UniTaskStatus.Succeeded)
                    {
                        promise.TrySetException(source.Error);
                    }
                    else if (--remaining == 0)
                    {
                        promise.TrySetResult();
                    }
                });
            }
            return new UniTask(promise);
        }

        public static UniTask<T[]> WhenAll<T>(IEnumerable<UniTask<T>> tasks)
        {
            return WhenAll(tasks.ToArray());
        }

        public static UniTask<T[]> WhenAll<T>(params UniTask<T>[] tasks)
        {
            T[] results = new T[tasks.Length];
            Promise<T[]> promise = new Promise<T[]>();
            UniTask all = WhenAll(tasks.Select((task, i) => Store(task, results, i)).ToArray());
            if (all.Source == null)
            {
                return new UniTask<T[]>(results);
            }
            all.Source.OnCompleted(() =>
            {
                if (all.Source.Status == UniTaskStatus.Succeeded)
                {
                    promise.TrySetResult(results);
                }
                else
                {
                    promise.TrySetException(all.Source.Error);
                }
            });
            return new UniTask<T[]>(promise);
        }

        static async UniTask Store<T>(UniTask<T> task, T[] results, int index)
        {
            results[index] = await task;
        }

        public static UniTask<int> WhenAny(params UniTask[] tasks)
        {
            Promise<int> promise = new Promise<int>();
            for (int i = 0; i < tasks.Length; i++)
            {
                int index = i;
                Promise source = tasks[i].source;
                if (source == null)
                {
                    promise.TrySetResult(index);
                    continue;
                }
                source.OnCompleted(() =>
                {
                    if (source.Status == UniTaskStatus.Succeeded)
                    {
                        promise.TrySetResult(index);
                    }
                    else
                    {
                        promise.TrySetException(source.Error);
                    }
                });
            }
            return new UniTask<int>(promise);
        }

        public static UniTask<(int winArgumentIndex, T result)> WhenAny<T>(params UniTask<T>[] tasks)
        {
            Promise<(int, T)> promise = new Promise<(int, T)>();
            for (int i = 0; i < tasks.Length; i++)
            {
                int index = i;
                UniTask<T> task = tasks[i];
                task.GetAwaiter().OnCompleted(() =>
                {
                    T result;
                    try
                    {
                        result = task.GetAwaiter().GetResult();
                    }
                    catch (Exception e)
                    {
                        promise.TrySetException(e);
                        return;
                    }
                    promise.TrySetResult((index, result));
                });
            }
            return new UniTask<(int winArgumentIndex, T result)>(promise);
        }

        static UniTask Wait(PlayerLoopTiming timing, CancellationToken cancellationToken, Func<bool> isDone)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return FromCanceled(cancellationToken);
            }
            Promise promise = new Promise();
            Func<bool> action = () =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    promise.TrySetCanceled(cancellationToken);
                    return false;
                }
                bool done;
                try
                {
                    done = isDone();
                }
                catch (Exception e)
                {
                    promise.TrySetException(e);
                    return false;
                }
                if (done)
                {
                    promise.TrySetResult();
                }
                return !done;
            };
            // Only two queues stand in for the player loop. Timings from PostLateUpdate up, which
            // by value include TimeUpdate and LastTimeUpdate, run as end-of-frame actions, and
            // every earlier timing goes to Engine.AddLoopAction. The library instead runs each
            // timing in its own player-loop phase.
            if (timing >= PlayerLoopTiming.PostLateUpdate)
            {
                Engine.AddEndOfFrameAction(action);
            }
            else
            {
                Engine.AddLoopAction(action);
            }
            return new UniTask(promise);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        readonly Promise<T> source;
        readonly T result;

        internal UniTask(Promise<T> source)
        {
            this.source = source;
            result = default;
        }

        internal UniTask(T result)
        {
            source = null;
            this.result = result;
        }

        internal Promise<T> Source => source;

        public UniTaskStatus Status => source == null ? UniTaskStatus.Succeeded : source.Status;

        public Awaiter GetAwaiter()
        {
            return new Awaiter(this);
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTask<T> task;

            internal Awaiter(UniTask<T> task)
            {
                this.task = task;
            }

            public bool IsCompleted => task.source == null || task.source.Status != UniTaskStatus.Pending;

            public T GetResult()
            {
                return task.source == null ? task.result : task.source.GetResult();
            }

            public void OnCompleted(Action continuation)
            {
                if (task.source == null)
                {
                    continuation();
                }
                else
                {
                    task.source.OnCompleted(continuation);
                }
            }

            public void UnsafeOnCompleted(Action continuation)
            {
                OnCompleted(continuation);
            }
        }
    }
}
