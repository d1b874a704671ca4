// Stand-in for UnityEngine.Timeline's assets: a timeline holds tracks and a track holds markers; no clip is played. Timelines are made in the editor, so one has no tracks until code adds them (CreateTrack, CreateMarker).
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public interface IMarker
    {
        double time { get; set; }
        TrackAsset parent { get; }
    }

    public abstract class Marker : ScriptableObject, IMarker
    {
        [SerializeField] private double m_Time;

        public double time
        {
            get => m_Time;
            set => m_Time = value;
        }

        public TrackAsset parent { get; internal set; }
    }

    public class SignalEmitter : Marker, INotification
    {
        PropertyName INotification.id => new PropertyName(string.Empty);
    }

    public abstract class TrackAsset : PlayableAsset
    {
        [SerializeField] private List<Marker> m_Markers = new List<Marker>();

        /// <summary>
        /// Only marker times count here, as this stub's tracks hold no clips; in Unity a track's
        /// duration also reaches the end of its clips.
        /// </summary>
        public override double duration
        {
            get
            {
                double end = 0;
                foreach (Marker m in m_Markers)
                    end = Math.Max(end, m.time);
                return end;
            }
        }

        public override IEnumerable<PlayableBinding> outputs
        {
            get
            {
                yield return new PlayableBinding { streamName = name, sourceObject = this };
            }
        }

        public IEnumerable<IMarker> GetMarkers() => m_Markers.ToArray();

        public T CreateMarker<T>(double time) where T : Marker
        {
            T marker = CreateInstance<T>();
            marker.time = time;
            marker.parent = this;
            m_Markers.Add(marker);
            return marker;
        }
    }

    public class TimelineAsset : PlayableAsset
    {
        public enum DurationMode
        {
            BasedOnClips,
            FixedLength
        }

        [SerializeField] private List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public DurationMode durationMode { get; set; }
        public double fixedDuration { get; set; }

        public override double duration
        {
            get
            {
                if (durationMode == DurationMode.FixedLength)
                    return fixedDuration;
                double end = 0;
                foreach (TrackAsset track in m_Tracks)
                    end = Math.Max(end, track.duration);
                return end;
            }
        }

        public override IEnumerable<PlayableBinding> outputs
        {
            get
            {
                foreach (TrackAsset track in m_Tracks.ToArray())
                {
                    foreach (PlayableBinding output in track.outputs)
                        yield return output;
                }
            }
        }

        public IEnumerable<TrackAsset> GetOutputTracks() => m_Tracks.ToArray();

        public T CreateTrack<T>(string trackName) where T : TrackAsset, new()
        {
            T track = CreateInstance<T>();
            track.name = trackName;
            m_Tracks.Add(track);
            return track;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;

        public TrackBindingTypeAttribute(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;

        public TrackClipTypeAttribute(Type clipClass)
        {
            inspectedType = clipClass;
        }
    }
}
