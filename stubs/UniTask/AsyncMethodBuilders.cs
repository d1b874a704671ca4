// Stand-in for UniTask's async method builders (UniTask, UniTask<T>, UniTaskVoid): plain builders over the stand-in's promise, continuations run inline.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Cysharp.Threading.Tasks.CompilerServices
{
    internal sealed class StateMachineRunner
    {
        IAsyncStateMachine machine;
        Action run;

        public static Action Get<TStateMachine>(ref StateMachineRunner runner, ref TStateMachine stateMachine)
            where TStateMachine : IAsyncStateMachine
        {
            if (runner == null)
            {
                StateMachineRunner created = new StateMachineRunner();
                runner = created;
                created.machine = stateMachine;
                created.run = created.machine.MoveNext;
            }
            return runner.run;
        }
    }

    public struct AsyncUniTaskMethodBuilder
    {
        Promise promise;
        StateMachineRunner runner;

        public static AsyncUniTaskMethodBuilder Create()
        {
            return default;
        }

        public UniTask Task => new UniTask(promise);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult()
        {
            promise?.TrySetResult();
        }

        public void SetException(Exception exception)
        {
            if (promise == null)
            {
                promise = new Promise();
            }
            promise.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            if (promise == null)
            {
                promise = new Promise();
            }
            awaiter.OnCompleted(StateMachineRunner.Get(ref runner, ref stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            if (promise == null)
            {
                promise = new Promise();
            }
            awaiter.UnsafeOnCompleted(StateMachineRunner.Get(ref runner, ref stateMachine));
        }
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        Promise<T> promise;
        StateMachineRunner runner;
        T result;

        public static AsyncUniTaskMethodBuilder<T> Create()
        {
            return default;
        }

        public UniTask<T> Task => promise == null ? new UniTask<T>(result) : new UniTask<T>(promise);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult(T value)
        {
            if (promise == null)
            {
                result = value;
            }
            else
            {
                promise.TrySetResult(value);
            }
        }

        public void SetException(Exception exception)
        {
            if (promise == null)
            {
                promise = new Promise<T>();
            }
            promise.TrySetException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            if (promise == null)
            {
                promise = new Promise<T>();
            }
            awaiter.OnCompleted(StateMachineRunner.Get(ref runner, ref stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            if (promise == null)
            {
                promise = new Promise<T>();
            }
            awaiter.UnsafeOnCompleted(StateMachineRunner.Get(ref runner, ref stateMachine));
        }
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        StateMachineRunner runner;

        public static AsyncUniTaskVoidMethodBuilder Create()
        {
            return default;
        }

        public UniTaskVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult()
        {
        }

        public void SetException(Exception exception)
        {
            if (!(exception is OperationCanceledException))
            {
                // Canceled exceptions are always dropped and all others are logged at once. The
                // library passes both to UniTaskScheduler, whose settings can let cancellation
                // propagate or change how errors are reported.
                Debug.LogException(exception);
            }
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            awaiter.OnCompleted(StateMachineRunner.Get(ref runner, ref stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(StateMachineRunner.Get(ref runner, ref stateMachine));
        }
    }
}
