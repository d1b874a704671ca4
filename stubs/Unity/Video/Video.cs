// Stand-in for UnityEngine.Video: no decoder; a player keeps its clip, url and time, is prepared on the next frame (a url naming a missing file raises errorReceived instead), and a playing video shows one frame per engine frame and ends after its clip's length (a url alone has no known length and ends at once).
namespace UnityEngine.Video
{
    public enum VideoAudioOutputMode
    {
        None,
        AudioSource,
        DirectOutput,
        APIOnly
    }

    public class VideoClip : Object
    {
        public double length { get; set; }
        public uint width { get; set; }
        public uint height { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        private bool m_Preparing;
        private bool m_Playing;

        public VideoClip clip { get; set; }
        public string url { get; set; } = string.Empty;
        public double time { get; set; }
        public long frame { get; private set; } = -1;
        public double length => clip != null ? clip.length : 0;
        public bool isLooping { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying => m_Playing;
        public bool waitForFirstFrame { get; set; } = true;
        public Camera targetCamera { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.DirectOutput;
        public ushort controlledAudioTrackCount { get; set; }

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        private bool HasSource => clip != null || !string.IsNullOrEmpty(url);

        private static bool FileExists(string url)
        {
            if (url.StartsWith("file://"))
                url = url.Substring("file://".Length);
            return url.Contains("://") || System.IO.File.Exists(url);
        }

        public void Prepare()
        {
            if (!isPrepared && HasSource)
                m_Preparing = true;
        }

        public void Play()
        {
            if (!HasSource)
                return;
            Prepare();
            m_Playing = true;
        }

        public void Pause()
        {
            Prepare();
            m_Playing = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Preparing = false;
            isPrepared = false;
            time = 0;
            frame = -1;
        }

        /// <summary>
        /// These three do nothing here, unlike Unity, where they enable an audio track, route it to
        /// an AudioSource and set its direct volume.
        /// </summary>
        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
        }

        public void SetDirectAudioVolume(ushort trackIndex, float volume)
        {
        }

        private void Update()
        {
            if (m_Preparing)
            {
                m_Preparing = false;
                if (clip == null && !FileExists(url))
                {
                    m_Playing = false;
                    errorReceived?.Invoke(this, "Cannot read file " + url);
                    return;
                }
                isPrepared = true;
                prepareCompleted?.Invoke(this);
                return;
            }
            if (!m_Playing || !isPrepared)
                return;
            frame++;
            time += Time.deltaTime;
            if (time < length)
                return;
            if (isLooping)
                time = length > 0 ? time % length : 0;
            else
            {
                time = length;
                m_Playing = false;
            }
            loopPointReached?.Invoke(this);
        }
    }
}
