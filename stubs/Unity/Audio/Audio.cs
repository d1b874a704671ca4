// Stand-in for UnityEngine's audio (AudioSource, AudioClip, AudioType, UnityEngine.Audio.AudioMixer): no sound is made; sources and mixers keep the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioType
    {
        UNKNOWN = 0,
        ACC = 1,
        AIFF = 2,
        IT = 10,
        MOD = 12,
        MPEG = 13,
        OGGVORBIS = 14,
        S3M = 17,
        WAV = 20,
        XM = 21,
        XMA = 22,
        VAG = 23,
        AUDIOQUEUE = 24
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        private bool m_Playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying => m_Playing && isActiveAndEnabled;

        public void Play()
        {
            if (isActiveAndEnabled)
                m_Playing = true;
        }

        public void Stop() => m_Playing = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        /// <summary>
        /// Always true here; Unity returns false when no exposed parameter has that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            m_Floats[name] = value;
            return true;
        }
    }
}
