// Stand-in for the Unity engine's player loop: frames, lifecycle calls, destroys and the loop's SynchronizationContext, driven by the host and the tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        public const int DontDestroyOnLoadSceneHandle = -1;
        public const int StartSceneHandle = 1;

        internal static readonly List<Object> s_Objects = new List<Object>();
        internal static readonly HashSet<Object> s_Assets = new HashSet<Object>();
        static readonly List<Component> s_PendingStart = new List<Component>();
        static readonly List<Component> s_Updaters = new List<Component>();
        static readonly List<(Object obj, double time)> s_PendingDestroy = new List<(Object, double)>();
        static readonly List<Func<bool>> s_LoopActions = new List<Func<bool>>();
        static readonly List<Func<bool>> s_EndOfFrameActions = new List<Func<bool>>();
        static readonly LoopContext s_Context = new LoopContext();
        static double s_FixedAccumulator;
        internal static bool s_InEndOfFrame;

        public static SynchronizationContext Context => s_Context;

        public static int ActiveSceneHandle { get; set; } = StartSceneHandle;

        public static bool QuitRequested => Application.s_QuitRequested;

        public static event Action Resetting;

        public static void AddLoopAction(Func<bool> action)
        {
            s_LoopActions.Add(action);
        }

        public static void AddEndOfFrameAction(Func<bool> action)
        {
            s_EndOfFrameActions.Add(action);
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(s_Context);
            Time.Advance();
            RunStarts();
            RunFixedSteps();
            RunPhase(Phase.Update);
            RunActions(s_LoopActions);
            Coroutines.Run(Coroutines.Wait.NextFrame);
            s_Context.Pump();
            RunPhase(Phase.LateUpdate);
            RunGUI();
            s_InEndOfFrame = true;
            try
            {
                Coroutines.Run(Coroutines.Wait.EndOfFrame);
                RunActions(s_EndOfFrameActions);
            }
            finally
            {
                s_InEndOfFrame = false;
            }
            ProcessDestroys();
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_PendingStart.RemoveAll(c => c.m_Destroyed || c.m_Started);
            s_Updaters.RemoveAll(c => c.m_Destroyed);
        }

        public static void Reset()
        {
            SynchronizationContext.SetSynchronizationContext(s_Context);
            foreach (Object o in s_Objects.ToArray())
            {
                if (o is GameObject go && !go.m_Destroyed && (object)go.m_Transform.m_Parent == null && !go.m_IsAsset)
                {
                    DestroyNow(go);
                }
            }
            foreach (Object o in s_Objects.ToArray())
            {
                if (o is ScriptableObject && !o.m_Destroyed && !s_Assets.Contains(o))
                {
                    DestroyNow(o);
                }
            }
            foreach (Object o in s_Objects.ToArray())
            {
                if (!o.m_Destroyed)
                {
                    if (o is GameObject go)
                    {
                        go.m_LifeActive = false;
                        foreach (Component c in go.m_Components)
                        {
                            MarkDestroyed(c);
                        }
                    }
                    MarkDestroyed(o);
                }
            }
            s_Objects.Clear();
            s_Assets.Clear();
            s_PendingStart.Clear();
            s_Updaters.Clear();
            s_PendingDestroy.Clear();
            s_LoopActions.Clear();
            s_EndOfFrameActions.Clear();
            Coroutines.Clear();
            s_Context.Clear();
            s_FixedAccumulator = 0;
            s_InEndOfFrame = false;
            ActiveSceneHandle = StartSceneHandle;
            SceneManagement.SceneManager.Reset();
            Input.Reset();
            Time.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Screen.Reset();
            Application.Reset();
            Random.Reset();
            InputSystem.InputSystem.ResetDevices();
            Resetting?.Invoke();
        }

        public static GameObject MakePrefab(GameObject root, bool active = true)
        {
            root.transform.SetParent(null, true);
            root.m_IsAsset = true;
            root.m_ActiveSelf = active;
            RefreshActive(root);
            return root;
        }

        public static void RunInitializeOnLoadMethods(bool afterSceneLoad)
        {
            RuntimeInitializeLoadType[] order = afterSceneLoad
                ? new[] { RuntimeInitializeLoadType.AfterSceneLoad }
                : new[] { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded, RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad };
            List<(MethodInfo method, RuntimeInitializeLoadType type)> found = new List<(MethodInfo, RuntimeInitializeLoadType)>();
            Type[] types;
            try
            {
                // Only types in this assembly are scanned for the attribute. Unity collects these
                // methods from every loaded script assembly.
                types = typeof(Engine).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = Array.FindAll(e.Types, t => t != null);
            }
            foreach (Type t in types)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    RuntimeInitializeOnLoadMethodAttribute a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a != null && m.GetParameters().Length == 0 && !m.ContainsGenericParameters)
                    {
                        found.Add((m, a.loadType));
                    }
                }
            }
            foreach (RuntimeInitializeLoadType type in order)
            {
                foreach ((MethodInfo method, RuntimeInitializeLoadType t) in found)
                {
                    if (t == type)
                    {
                        Invoke(method, null, null);
                    }
                }
            }
        }

        internal static bool IsAsset(Object o) => s_Assets.Contains(o);

        // Lifecycle

        internal sealed class Lifecycle
        {
            internal MethodInfo Awake;
            internal MethodInfo OnEnable;
            internal MethodInfo Start;
            internal MethodInfo FixedUpdate;
            internal MethodInfo Update;
            internal MethodInfo LateUpdate;
            internal MethodInfo OnDisable;
            internal MethodInfo OnDestroy;

            internal bool Ticks => Start != null || FixedUpdate != null || Update != null || LateUpdate != null;
        }

        static readonly Dictionary<Type, Lifecycle> s_Lifecycles = new Dictionary<Type, Lifecycle>();

        internal static Lifecycle LifecycleOf(Type type)
        {
            if (!s_Lifecycles.TryGetValue(type, out Lifecycle l))
            {
                l = new Lifecycle
                {
                    Awake = FindMessage(type, "Awake"),
                    OnEnable = FindMessage(type, "OnEnable"),
                    Start = FindMessage(type, "Start"),
                    FixedUpdate = FindMessage(type, "FixedUpdate"),
                    Update = FindMessage(type, "Update"),
                    LateUpdate = FindMessage(type, "LateUpdate"),
                    OnDisable = FindMessage(type, "OnDisable"),
                    OnDestroy = FindMessage(type, "OnDestroy")
                };
                s_Lifecycles[type] = l;
            }
            return l;
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Engine).Assembly && t.Namespace == "UnityEngine" && (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(ScriptableObject) || t == typeof(Transform)))
                {
                    return null;
                }
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null && !m.ContainsGenericParameters)
                {
                    return m;
                }
            }
            return null;
        }

        static object Invoke(MethodInfo method, object target, Object context)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, context);
                return null;
            }
        }

        internal static void Activate(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            Lifecycle l = LifecycleOf(c.GetType());
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (l.Ticks)
                {
                    s_PendingStart.Add(c);
                }
                if (l.Awake != null)
                {
                    Invoke(l.Awake, c, c);
                    if (c.m_Destroyed || !c.m_GameObject.m_LifeActive)
                    {
                        return;
                    }
                }
            }
            if (!c.m_EnableCalled && c.IsEnabledForLife)
            {
                c.m_EnableCalled = true;
                if (l.OnEnable != null)
                {
                    Invoke(l.OnEnable, c, c);
                }
            }
        }

        internal static void Deactivate(Component c, bool stopCoroutines)
        {
            if (stopCoroutines && c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
            }
            if (c.m_EnableCalled)
            {
                c.m_EnableCalled = false;
                Lifecycle l = LifecycleOf(c.GetType());
                if (l.OnDisable != null)
                {
                    Invoke(l.OnDisable, c, c);
                }
            }
        }

        internal static void AwakeAsset(ScriptableObject so)
        {
            Lifecycle l = LifecycleOf(so.GetType());
            if (l.Awake != null)
            {
                Invoke(l.Awake, so, so);
            }
            if (l.OnEnable != null && !so.m_Destroyed)
            {
                Invoke(l.OnEnable, so, so);
            }
        }

        internal static void RefreshActive(GameObject go)
        {
            bool now = go.ComputeLifeActive();
            if (now == go.m_LifeActive)
            {
                return;
            }
            go.m_LifeActive = now;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (go.m_LifeActive != now)
                {
                    return;
                }
                if (now)
                {
                    Activate(c);
                }
                else
                {
                    Deactivate(c, true);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (go.m_LifeActive != now)
                {
                    return;
                }
                if ((object)child.m_Parent == go.m_Transform && !child.m_GameObject.m_Destroyed)
                {
                    RefreshActive(child.m_GameObject);
                }
            }
        }

        // Frame phases

        enum Phase
        {
            FixedUpdate,
            Update,
            LateUpdate
        }

        static bool Runs(Component c) => !c.m_Destroyed && c.IsEnabledForLife && (object)c.m_GameObject != null && c.m_GameObject.m_LifeActive;

        static void RunStarts()
        {
            int count = s_PendingStart.Count;
            for (int i = 0; i < count; i++)
            {
                Component c = s_PendingStart[i];
                if (c.m_Started || !Runs(c))
                {
                    continue;
                }
                c.m_Started = true;
                Lifecycle l = LifecycleOf(c.GetType());
                if (l.FixedUpdate != null || l.Update != null || l.LateUpdate != null)
                {
                    s_Updaters.Add(c);
                }
                if (l.Start != null)
                {
                    object result = Invoke(l.Start, c, c);
                    if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb && Runs(mb))
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        static void RunFixedSteps()
        {
            double step = Math.Abs(Time.fixedDeltaTime - Time.FrameStep) < 1e-7 ? Time.FrameStep : Time.fixedDeltaTime;
            s_FixedAccumulator += Time.FrameStep * Time.timeScale;
            int steps = 0;
            while (s_FixedAccumulator + Time.Epsilon >= step && steps < 8)
            {
                s_FixedAccumulator -= step;
                steps++;
                Time.s_FixedTime += step;
                Time.s_InFixedStep = true;
                try
                {
                    PhysicsWorld.Step();
                    RunPhase(Phase.FixedUpdate);
                    Coroutines.Run(Coroutines.Wait.FixedUpdate);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }
            // Catch-up is capped at 8 fixed steps per frame, and any backlog left at the cap is
            // thrown away. For example, with a 0.02 step and 0.2 of accumulated time, 8 steps run
            // and the remaining 0.04 is dropped. Unity bounds catch-up by Time.maximumDeltaTime
            // instead of by a step count.
            if (steps == 8)
            {
                s_FixedAccumulator = 0;
            }
        }

        static void RunPhase(Phase phase)
        {
            int count = s_Updaters.Count;
            for (int i = 0; i < count; i++)
            {
                Component c = s_Updaters[i];
                if (!Runs(c))
                {
                    continue;
                }
                Lifecycle l = LifecycleOf(c.GetType());
                MethodInfo m = phase == Phase.Update ? l.Update : phase == Phase.LateUpdate ? l.LateUpdate : l.FixedUpdate;
                if (m != null)
                {
                    Invoke(m, c, c);
                }
            }
        }

        static readonly Dictionary<Type, MethodInfo> s_OnGUI = new Dictionary<Type, MethodInfo>();

        // OnGUI of the running behaviours, after LateUpdate, as Unity's GUI repaint.
        static void RunGUI()
        {
            foreach (Object o in s_Objects.ToArray())
            {
                if (o is MonoBehaviour mb && Runs(mb))
                {
                    if (!s_OnGUI.TryGetValue(mb.GetType(), out MethodInfo m))
                    {
                        s_OnGUI[mb.GetType()] = m = FindMessage(mb.GetType(), "OnGUI");
                    }
                    if (m != null)
                    {
                        // Each running behaviour's OnGUI is invoked once per frame here, with no
                        // Layout pass and no input events. Unity calls OnGUI several times a
                        // frame, once for each GUI event it processes.
                        Invoke(m, mb, mb);
                    }
                }
            }
        }

        static void RunActions(List<Func<bool>> actions)
        {
            int count = actions.Count;
            bool removed = false;
            for (int i = 0; i < count; i++)
            {
                Func<bool> a = actions[i];
                bool keep;
                try
                {
                    keep = a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    keep = false;
                }
                if (!keep && actions.Count > i && actions[i] == a)
                {
                    actions[i] = null;
                    removed = true;
                }
            }
            if (removed)
            {
                actions.RemoveAll(a => a == null);
            }
        }

        // Destroy

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add((obj, Time.s_Time + Math.Max(0f, t)));
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100 && s_PendingDestroy.Count > 0; guard++)
            {
                List<(Object obj, double time)> due = new List<(Object, double)>();
                for (int i = s_PendingDestroy.Count - 1; i >= 0; i--)
                {
                    if (s_PendingDestroy[i].time <= Time.s_Time + Time.Epsilon)
                    {
                        due.Add(s_PendingDestroy[i]);
                        s_PendingDestroy.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    break;
                }
                due.Reverse();
                foreach ((Object obj, double _) in due)
                {
                    if (!obj.m_Destroyed)
                    {
                        DestroyNow(obj);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_PendingDestroy)
            {
                return;
            }
            obj.m_PendingDestroy = true;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    obj.m_PendingDestroy = false;
                    if ((object)t.m_GameObject != null && !t.m_GameObject.m_Destroyed)
                    {
                        Debug.LogError("Destroying the transform component is not allowed; destroy the game object instead.");
                        return;
                    }
                    MarkDestroyed(t);
                    break;
                case Component c:
                    Deactivate(c, true);
                    CallOnDestroy(c);
                    c.m_GameObject?.m_Components.Remove(c);
                    MarkDestroyed(c);
                    break;
                case ScriptableObject so:
                    Lifecycle l = LifecycleOf(so.GetType());
                    if (l.OnDisable != null)
                    {
                        Invoke(l.OnDisable, so, so);
                    }
                    if (l.OnDestroy != null)
                    {
                        Invoke(l.OnDestroy, so, so);
                    }
                    MarkDestroyed(so);
                    break;
                default:
                    MarkDestroyed(obj);
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> subtree = new List<GameObject>();
            Collect(go, subtree);
            bool wasActive = go.m_LifeActive;
            foreach (GameObject g in subtree)
            {
                g.m_PendingDestroy = true;
            }
            if (wasActive)
            {
                RefreshActive(go);
            }
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    CallOnDestroy(c);
                }
            }
            Transform t = go.m_Transform;
            if ((object)t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
            foreach (GameObject g in subtree)
            {
                g.m_LifeActive = false;
                foreach (Component c in g.m_Components)
                {
                    MarkDestroyed(c);
                }
                MarkDestroyed(g);
            }
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Collect(child.m_GameObject, list);
            }
        }

        static void CallOnDestroy(Component c)
        {
            if (!c.m_Awoken)
            {
                return;
            }
            c.m_Awoken = false;
            Lifecycle l = LifecycleOf(c.GetType());
            if (l.OnDestroy != null)
            {
                Invoke(l.OnDestroy, c, c);
            }
        }

        static void MarkDestroyed(Object obj)
        {
            obj.m_Destroyed = true;
            obj.m_PendingDestroy = false;
            if (obj is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                if (mb.m_DestroyCts != null && !mb.m_DestroyCts.IsCancellationRequested)
                {
                    try
                    {
                        mb.m_DestroyCts.Cancel();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        // The loop's SynchronizationContext

        sealed class LoopContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback callback, object state)> m_Queue = new Queue<(SendOrPostCallback, object)>();
            readonly object m_Lock = new object();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (m_Lock)
                {
                    m_Queue.Enqueue((d, state));
                }
            }

            /// <summary>
            /// Send runs the callback at once on whatever thread calls it, even off the loop
            /// thread. Unity's context also runs a send inline on the main thread, but when the
            /// send comes from another thread it queues the callback and blocks until the main
            /// thread has run it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state)
            {
                d(state);
            }

            public override SynchronizationContext CreateCopy() => this;

            internal void Pump()
            {
                int count;
                lock (m_Lock)
                {
                    count = m_Queue.Count;
                }
                for (int i = 0; i < count; i++)
                {
                    (SendOrPostCallback callback, object state) item;
                    lock (m_Lock)
                    {
                        item = m_Queue.Dequeue();
                    }
                    try
                    {
                        item.callback(item.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            internal void Clear()
            {
                lock (m_Lock)
                {
                    m_Queue.Clear();
                }
            }
        }
    }
}
