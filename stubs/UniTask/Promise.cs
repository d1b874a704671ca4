// Stand-in for UniTask's internal promise sources: a small completion object whose continuations run inline on completion.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    internal class Promise
    {
        UniTaskStatus status;
        Exception error;
        /// <summary>
        /// Continuations are kept in a list, so one task here can be awaited by any number of
        /// callers. In the library, a UniTask returned by an async method may be awaited only once.
        /// </summary>
        List<Action> continuations;

        public UniTaskStatus Status => status;
        public Exception Error => error;

        public bool TrySetResult()
        {
            return TryComplete(UniTaskStatus.Succeeded, null);
        }

        public bool TrySetException(Exception exception)
        {
            return TryComplete(exception is OperationCanceledException ? UniTaskStatus.Canceled : UniTaskStatus.Faulted, exception);
        }

        public bool TrySetCanceled(CancellationToken cancellationToken = default)
        {
            return TryComplete(UniTaskStatus.Canceled, new OperationCanceledException(cancellationToken));
        }

        protected bool TryComplete(UniTaskStatus newStatus, Exception exception)
        {
            if (status != UniTaskStatus.Pending)
            {
                return false;
            }
            error = exception;
            status = newStatus;
            List<Action> toRun = continuations;
            continuations = null;
            if (toRun != null)
            {
                foreach (Action continuation in toRun)
                {
                    try
                    {
                        continuation();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            return true;
        }

        public void OnCompleted(Action continuation)
        {
            if (status != UniTaskStatus.Pending)
            {
                continuation();
                return;
            }
            if (continuations == null)
            {
                continuations = new List<Action>();
            }
            continuations.Add(continuation);
        }

        public void ThrowIfFailed()
        {
            if (status == UniTaskStatus.Faulted || status == UniTaskStatus.Canceled)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }
    }

    internal sealed class Promise<T> : Promise
    {
        T result;

        public bool TrySetResult(T value)
        {
            if (Status != UniTaskStatus.Pending)
            {
                return false;
            }
            result = value;
            return TryComplete(UniTaskStatus.Succeeded, null);
        }

        public T GetResult()
        {
            ThrowIfFailed();
            return result;
        }
    }
}
