// Stand-in for UnityEngine's Playables API (graphs, playables, assets, notifications, PlayableDirector) and the Animations playables: no clip is sampled; a director's time advances with the loop's frames and its timeline's markers reach their receivers.
using System;
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine
{
    public interface IExposedPropertyTable
    {
        void ClearReferenceValue(PropertyName id);
    }
}

namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode
    {
        DSPClock,
        GameTime,
        UnscaledGameTime,
        Manual
    }

    public enum DirectorWrapMode
    {
        Hold,
        Loop,
        None
    }

    public enum PlayState
    {
        Paused,
        Playing
    }

    public struct PlayableGraph
    {
        private class Handle
        {
            public bool destroyed;
            public bool playing;
            public DirectorUpdateMode mode = DirectorUpdateMode.GameTime;
            public double time;
            public IExposedPropertyTable resolver;
            public Playable root;
        }

        private Handle handle;

        public static PlayableGraph Create() => Create(null);

        internal static PlayableGraph Create(IExposedPropertyTable resolver)
        {
            PlayableGraph graph = new PlayableGraph { handle = new Handle { resolver = resolver } };
            graph.handle.root = Playable.Create(graph);
            return graph;
        }

        public bool IsValid() => handle != null && !handle.destroyed;
        public bool IsPlaying() => IsValid() && handle.playing;
        public void Destroy() => handle.destroyed = true;
        public void SetTimeUpdateMode(DirectorUpdateMode value) => handle.mode = value;
        /// <summary>
        /// Here this only adds deltaTime to the graph's time and no playable is processed, whereas
        /// Unity's Evaluate runs the graph.
        /// </summary>
        public void Evaluate(float deltaTime = 0f) => handle.time += deltaTime;
        public IExposedPropertyTable GetResolver() => handle?.resolver;
        /// <summary>
        /// The index is ignored, and every call gives the single root made with the graph.
        /// </summary>
        public Playable GetRootPlayable(int index) => handle.root;

        internal void SetPlaying(bool value) => handle.playing = value;
    }

    public struct Playable
    {
        private class Handle
        {
            public PlayableGraph graph;
            public double speed = 1;
        }

        private Handle handle;

        internal static Playable Create(PlayableGraph graph) => new Playable { handle = new Handle { graph = graph } };

        internal double speed => handle?.speed ?? 0;

        public PlayableGraph GetGraph() => handle?.graph ?? default;
        public void SetSpeed(double value) => handle.speed = value;
    }

    public struct PlayableBinding
    {
        public string streamName { get; set; }
        public Object sourceObject { get; set; }
    }

    public interface INotification
    {
        PropertyName id { get; }
    }

    public interface INotificationReceiver
    {
        void OnNotify(Playable origin, INotification notification, object context);
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration => double.PositiveInfinity;
        public virtual IEnumerable<PlayableBinding> outputs => Array.Empty<PlayableBinding>();
    }

    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        [Serializable]
        private struct Binding
        {
            public Object key;
            public Object value;
        }

        [SerializeField] private PlayableAsset m_PlayableAsset;
        [SerializeField] private List<Binding> m_Bindings = new List<Binding>();
        private PlayableGraph m_Graph;
        private double m_Time;
        private bool m_FromHere;

        public PlayableAsset playableAsset
        {
            get => m_PlayableAsset;
            set => m_PlayableAsset = value;
        }

        public bool playOnAwake { get; set; } = true;
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public double duration => m_PlayableAsset != null ? m_PlayableAsset.duration : 0;
        public PlayState state => HasGraph && m_Graph.IsPlaying() ? PlayState.Playing : PlayState.Paused;
        public PlayableGraph playableGraph => HasGraph ? m_Graph : default;

        public double time
        {
            get => m_Time;
            set
            {
                m_Time = value;
                m_FromHere = true;
            }
        }

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        private bool HasGraph => m_Graph.IsValid() && ReferenceEquals(m_Graph.GetResolver(), this);

        public void Play()
        {
            if (m_PlayableAsset == null)
                return;
            if (!HasGraph)
            {
                BuildGraph();
                if (m_Time >= duration)
                    time = 0;
            }
            if (m_Graph.IsPlaying())
                return;
            m_Graph.SetPlaying(true);
            played?.Invoke(this);
        }

        public void Play(PlayableAsset asset)
        {
            if (HasGraph)
                m_Graph.Destroy();
            m_PlayableAsset = asset;
            time = 0;
            Play();
        }

        public void Pause()
        {
            if (m_PlayableAsset == null)
                return;
            if (!HasGraph)
                BuildGraph();
            if (!m_Graph.IsPlaying())
                return;
            m_Graph.SetPlaying(false);
            paused?.Invoke(this);
        }

        public void Stop()
        {
            bool had = HasGraph;
            if (had)
                m_Graph.Destroy();
            time = 0;
            if (had)
                stopped?.Invoke(this);
        }

        public void Evaluate()
        {
            if (!HasGraph && m_PlayableAsset != null)
                BuildGraph();
        }

        public void RebuildGraph()
        {
            bool playing = state == PlayState.Playing;
            if (HasGraph)
                m_Graph.Destroy();
            if (m_PlayableAsset == null)
                return;
            BuildGraph();
            m_Graph.SetPlaying(playing);
        }

        public void SetGenericBinding(Object key, Object value)
        {
            m_Bindings.RemoveAll(b => ReferenceEquals(b.key, key));
            m_Bindings.Add(new Binding { key = key, value = value });
        }

        public Object GetGenericBinding(Object key)
        {
            foreach (Binding b in m_Bindings)
            {
                if (ReferenceEquals(b.key, key))
                    return b.value;
            }
            return null;
        }

        /// <summary>
        /// Empty body: nothing is cleared here, while Unity's PlayableDirector removes the
        /// reference stored under the id.
        /// </summary>
        public void ClearReferenceValue(PropertyName id)
        {
        }

        private void BuildGraph()
        {
            m_Graph = PlayableGraph.Create(this);
            m_FromHere = true;
        }

        private void OnEnable()
        {
            if (playOnAwake)
                Play();
        }

        private void OnDisable()
        {
            Stop();
        }

        private void Update()
        {
            if (state != PlayState.Playing)
                return;
            Playable origin = m_Graph.GetRootPlayable(0);
            // The mode given to SetTimeUpdateMode is not read, so time always moves by
            // Time.deltaTime scaled by the root's speed, even in Manual mode, where Unity would
            // not advance it.
            double step = Time.deltaTime * origin.speed;
            if (step <= 0)
                return;
            double end = duration;
            double from = m_Time;
            double to = from + step;
            bool fromHere = m_FromHere;
            bool ended = to >= end;
            List<(Marker marker, TrackAsset track)> passed = new List<(Marker, TrackAsset)>();
            Collect(passed, from, Math.Min(to, end), fromHere);
            if (ended)
            {
                if (extrapolationMode == DirectorWrapMode.Loop)
                {
                    to = end > 0 ? (to - end) % end : 0;
                    Collect(passed, 0, to, true);
                    ended = false;
                }
                else
                {
                    to = end;
                }
            }
            m_Time = to;
            m_FromHere = false;
            foreach ((Marker marker, TrackAsset track) in passed)
                Send(origin, marker, track);
            if (ended && extrapolationMode == DirectorWrapMode.None && state == PlayState.Playing && m_Time >= end)
            {
                m_Graph.Destroy();
                stopped?.Invoke(this);
            }
        }

        private void Collect(List<(Marker, TrackAsset)> passed, double from, double to, bool inclusive)
        {
            if (!(m_PlayableAsset is TimelineAsset timeline))
                return;
            List<(Marker, TrackAsset)> found = new List<(Marker, TrackAsset)>();
            foreach (TrackAsset track in timeline.GetOutputTracks())
            {
                foreach (IMarker m in track.GetMarkers())
                {
                    if (m is Marker marker && marker is INotification && (marker.time > from || inclusive && marker.time == from) && marker.time <= to)
                        found.Add((marker, track));
                }
            }
            found.Sort((a, b) => a.Item1.time.CompareTo(b.Item1.time));
            passed.AddRange(found);
        }

        private void Send(Playable origin, Marker marker, TrackAsset track)
        {
            Object bound = GetGenericBinding(track);
            GameObject target = bound is GameObject go ? go : bound is Component c && c != null ? c.gameObject : null;
            if (target == null)
                return;
            foreach (INotificationReceiver receiver in target.GetComponents<INotificationReceiver>())
            {
                try
                {
                    receiver.OnNotify(origin, (INotification)marker, null);
                }
                catch (Exception e)
                {
                    Debug.LogException(e, this);
                }
            }
        }
    }
}

namespace UnityEngine.Animations
{
    using UnityEngine.Playables;

    public struct AnimationClipPlayable
    {
        public AnimationClip clip { get; private set; }
        internal PlayableGraph graph;

        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip)
        {
            return new AnimationClipPlayable { graph = graph, clip = clip };
        }

        /// <summary>
        /// Each conversion makes a new Playable on the same graph, holding no clip and with speed
        /// 1; in Unity the conversion gives this playable's own handle.
        /// </summary>
        public static implicit operator Playable(AnimationClipPlayable playable) => Playable.Create(playable.graph);
    }

    public struct AnimationPlayableOutput
    {
        public Animator target { get; private set; }
        public Playable source { get; private set; }

        /// <summary>
        /// The graph and name are ignored and no output is added to the graph, unlike Unity, where
        /// the output belongs to the graph it is created in.
        /// </summary>
        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
        {
            return new AnimationPlayableOutput { target = target };
        }

        public void SetSourcePlayable(Playable value) => source = value;
    }
}
