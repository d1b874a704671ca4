// Stand-in for UnityEngine's coroutines and yield instructions, run by the stand-in's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Coroutines.Wait m_Wait;
        internal int m_MinFrame;
        internal double m_ResumeTime;
        internal object m_WaitTarget;
        internal List<Coroutine> m_Waiters;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_WaitUntilTime = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntilTime < 0)
                {
                    m_WaitUntilTime = Time.s_Realtime + waitTime;
                }
                bool wait = Time.s_Realtime + Time.Epsilon < m_WaitUntilTime;
                if (!wait)
                {
                    m_WaitUntilTime = -1;
                }
                return wait;
            }
        }

        public override void Reset()
        {
            m_WaitUntilTime = -1;
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_Completed;

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public int priority { get; set; }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove
            {
                m_Completed -= value;
            }
        }

        internal void Complete()
        {
            if (isDone)
            {
                return;
            }
            isDone = true;
            progress = 1f;
            Action<AsyncOperation> callbacks = m_Completed;
            m_Completed = null;
            if (callbacks != null)
            {
                try
                {
                    callbacks(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}

namespace UnityEngine.StandIn
{
    internal static class Coroutines
    {
        internal enum Wait
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Coroutine,
            Operation
        }

        internal static readonly List<Coroutine> s_All = new List<Coroutine>();

        /// <summary>
        /// An inactive or destroyed owner gets a coroutine that is already stopped; Unity logs an
        /// error and starts nothing.
        /// </summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Root = routine;
            co.m_Stack.Push(routine);
            if (owner.m_Coroutines == null)
            {
                owner.m_Coroutines = new List<Coroutine>();
            }
            owner.m_Coroutines.Add(co);
            s_All.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co.m_Done)
            {
                return;
            }
            co.m_Done = true;
            co.m_Stack.Clear();
            co.m_Owner?.m_Coroutines?.Remove(co);
            if (co.m_Waiters != null)
            {
                foreach (Coroutine w in co.m_Waiters)
                {
                    if (!w.m_Done && w.m_Wait == Wait.Coroutine)
                    {
                        w.m_Wait = Wait.NextFrame;
                        w.m_MinFrame = Time.s_FrameCount;
                    }
                }
                co.m_Waiters = null;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (owner.m_Coroutines == null)
            {
                return;
            }
            foreach (Coroutine co in owner.m_Coroutines.ToArray())
            {
                Stop(co);
            }
        }

        static void Finish(Coroutine co)
        {
            List<Coroutine> waiters = co.m_Waiters;
            co.m_Waiters = null;
            Stop(co);
            if (waiters != null)
            {
                foreach (Coroutine w in waiters)
                {
                    if (!w.m_Done && w.m_WaitTarget == co)
                    {
                        Advance(w);
                    }
                }
            }
        }

        static bool OwnerGone(Coroutine co)
        {
            MonoBehaviour owner = co.m_Owner;
            return owner.m_Destroyed || (object)owner.m_GameObject == null || !owner.m_GameObject.m_LifeActive;
        }

        internal static void Advance(Coroutine co)
        {
            co.m_Wait = Wait.None;
            co.m_WaitTarget = null;
            while (!co.m_Done)
            {
                if (OwnerGone(co))
                {
                    Stop(co);
                    return;
                }
                if (co.m_Stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case null:
                        WaitFrame(co, Wait.NextFrame);
                        return;
                    case WaitForSeconds wfs:
                        WaitFrame(co, Wait.Seconds);
                        co.m_ResumeTime = Time.s_Time + wfs.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.m_Wait = Wait.EndOfFrame;
                        co.m_MinFrame = Engine.s_InEndOfFrame ? Time.s_FrameCount + 1 : Time.s_FrameCount;
                        return;
                    case WaitForFixedUpdate _:
                        WaitFrame(co, Wait.FixedUpdate);
                        return;
                    case Coroutine other:
                        if (other.m_Done)
                        {
                            continue;
                        }
                        co.m_Wait = Wait.Coroutine;
                        co.m_WaitTarget = other;
                        if (other.m_Waiters == null)
                        {
                            other.m_Waiters = new List<Coroutine>();
                        }
                        other.m_Waiters.Add(co);
                        return;
                    case AsyncOperation op:
                        if (op.isDone)
                        {
                            continue;
                        }
                        co.m_Wait = Wait.Operation;
                        co.m_WaitTarget = op;
                        return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested);
                        continue;
                    default:
                        WaitFrame(co, Wait.NextFrame);
                        return;
                }
            }
        }

        static void WaitFrame(Coroutine co, Wait wait)
        {
            co.m_Wait = wait;
            co.m_MinFrame = Time.s_FrameCount + 1;
        }

        static bool Ready(Coroutine co, Wait phase)
        {
            if (co.m_Done || Time.s_FrameCount < co.m_MinFrame)
            {
                return false;
            }
            switch (co.m_Wait)
            {
                case Wait.NextFrame:
                    return phase == Wait.NextFrame;
                case Wait.Seconds:
                    return phase == Wait.NextFrame && Time.s_Time + Time.Epsilon >= co.m_ResumeTime;
                case Wait.Operation:
                    return phase == Wait.NextFrame && ((AsyncOperation)co.m_WaitTarget).isDone;
                default:
                    return co.m_Wait == phase;
            }
        }

        internal static void Run(Wait phase)
        {
            int count = s_All.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine co = s_All[i];
                if (Ready(co, phase))
                {
                    Advance(co);
                }
            }
            s_All.RemoveAll(c => c.m_Done);
        }

        internal static void Clear()
        {
            foreach (Coroutine co in s_All)
            {
                co.m_Done = true;
            }
            s_All.Clear();
        }
    }
}
