// Stand-in for Cysharp UniTask's UniTaskCompletionSource and UniTaskCompletionSource<T>: a task completed by hand; awaiters continue when it is set.
using System;
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    public class UniTaskCompletionSource
    {
        readonly Promise promise = new Promise();

        public UniTask Task => new UniTask(promise);

        public bool TrySetResult()
        {
            return promise.TrySetResult();
        }

        public bool TrySetException(Exception exception)
        {
            return promise.TrySetException(exception);
        }

        public bool TrySetCanceled(CancellationToken cancellationToken = default)
        {
            return promise.TrySetCanceled(cancellationToken);
        }
    }

    public class UniTaskCompletionSource<T>
    {
        readonly Promise<T> promise = new Promise<T>();

        public UniTask<T> Task => new UniTask<T>(promise);

        public bool TrySetResult(T result)
        {
            return promise.TrySetResult(result);
        }

        public bool TrySetException(Exception exception)
        {
            return promise.TrySetException(exception);
        }

        public bool TrySetCanceled(CancellationToken cancellationToken = default)
        {
            return promise.TrySetCanceled(cancellationToken);
        }
    }
}
