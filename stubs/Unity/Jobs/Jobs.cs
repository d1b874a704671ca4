// Stand-in for Unity's job system, native collections, Burst and Mathematics as the game's finder jobs use them: a job runs on the calling thread when it is scheduled; native arrays are plain arrays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Unity.Collections
{
    public enum Allocator
    {
        Invalid,
        None,
        Temp,
        TempJob,
        Persistent
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DeallocateOnJobCompletionAttribute : Attribute
    {
    }

    public struct NativeArray<T> : IDisposable, IEnumerable<T> where T : struct
    {
        private class Buffer
        {
            public T[] items;
        }

        private Buffer buffer;

        public NativeArray(int length, Allocator allocator)
        {
            buffer = new Buffer { items = new T[length] };
        }

        private T[] items => buffer?.items ?? throw new ObjectDisposedException("The NativeArray has been deallocated.");

        public bool IsCreated => buffer?.items != null;
        public int Length => items.Length;

        public T this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public void Dispose()
        {
            if (!IsCreated)
                throw new ObjectDisposedException("The NativeArray has been deallocated.");
            buffer.items = null;
        }

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Unity.Jobs
{
    using Unity.Collections;

    public interface IJob
    {
        void Execute();
    }

    public struct JobHandle
    {
        public bool IsCompleted => true;

        public void Complete()
        {
        }
    }

    public static class IJobExtensions
    {
        /// <summary>
        /// Runs the job at once, after the jobs it depends on (already run), and frees the native
        /// arrays it marks for deallocation, as a completed job does.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, JobHandle dependsOn = default) where T : struct, IJob
        {
            jobData.Execute();
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.IsDefined(typeof(DeallocateOnJobCompletionAttribute)) && field.GetValue(jobData) is IDisposable native)
                    native.Dispose();
            }
            return new JobHandle();
        }
    }
}

namespace Unity.Burst
{
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class BurstCompileAttribute : Attribute
    {
    }
}

namespace Unity.Mathematics
{
    public struct float2
    {
        public float x;
        public float y;

        public float2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator float2(UnityEngine.Vector2 v) => new float2(v.x, v.y);
    }
}
