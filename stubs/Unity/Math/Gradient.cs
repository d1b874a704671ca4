// Stand-in for UnityEngine's Gradient and its keys: a plain working replacement, written from the game's callers.
using System;

namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public class Gradient
    {
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; }

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_ColorKeys.Clone();
            set
            {
                m_ColorKeys = (GradientColorKey[])value.Clone();
                Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_AlphaKeys.Clone();
            set
            {
                m_AlphaKeys = (GradientAlphaKey[])value.Clone();
                Array.Sort(m_AlphaKeys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public Color Evaluate(float time)
        {
            float[] ct = new float[m_ColorKeys.Length];
            for (int i = 0; i < ct.Length; i++)
            {
                ct[i] = m_ColorKeys[i].time;
            }
            float[] at = new float[m_AlphaKeys.Length];
            for (int i = 0; i < at.Length; i++)
            {
                at[i] = m_AlphaKeys[i].time;
            }
            Color c = Color.white;
            if (ct.Length > 0)
            {
                Locate(ct, time, out int i0, out int i1, out float f);
                c = Color.LerpUnclamped(m_ColorKeys[i0].color, m_ColorKeys[i1].color, f);
            }
            float a = 1f;
            if (at.Length > 0)
            {
                Locate(at, time, out int j0, out int j1, out float g);
                a = Mathf.LerpUnclamped(m_AlphaKeys[j0].alpha, m_AlphaKeys[j1].alpha, g);
            }
            c.a = a;
            return c;
        }

        void Locate(float[] times, float time, out int i0, out int i1, out float f)
        {
            int n = times.Length;
            if (time <= times[0])
            {
                i0 = i1 = 0;
                f = 0f;
                return;
            }
            if (time >= times[n - 1])
            {
                i0 = i1 = n - 1;
                f = 0f;
                return;
            }
            int k = 0;
            while (time > times[k + 1])
            {
                k++;
            }
            i0 = k;
            i1 = k + 1;
            if (mode == GradientMode.Fixed)
            {
                i0 = time > times[k] ? k + 1 : k;
                i1 = i0;
                f = 0f;
                return;
            }
            float span = times[k + 1] - times[k];
            f = span > 0f ? (time - times[k]) / span : 1f;
        }
    }
}
