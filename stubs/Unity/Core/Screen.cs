// Stand-in for UnityEngine's Screen, Cursor and QualitySettings: a 1920x1080 display at 60 Hz whose size a host or test may set.
using System;

namespace UnityEngine
{
    public struct RefreshRate : IEquatable<RefreshRate>
    {
        public uint numerator;
        public uint denominator;

        public double value => denominator == 0 ? 0.0 : (double)numerator / denominator;

        public bool Equals(RefreshRate other) => numerator == other.numerator && denominator == other.denominator;

        public override bool Equals(object obj) => obj is RefreshRate r && Equals(r);

        public override int GetHashCode() => (int)(numerator * 397 ^ denominator);

        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public RefreshRate refreshRateRatio { get; set; }

        public override string ToString() => width + " x " + height + " @ " + refreshRateRatio + "Hz";
    }

    public static class Screen
    {
        /// <summary>
        /// In Unity, width and height are read-only; here a host or SetResolution may write them.
        /// </summary>
        public static int width { get; set; } = 1920;

        public static int height { get; set; } = 1080;

        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } };

        public static Resolution[] resolutions => new[] { currentResolution };

        /// <summary>
        /// Unity applies a resolution switch when the current frame ends; this changes width,
        /// height and fullScreen at once.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            width = 1920;
            height = 1080;
            fullScreen = true;
        }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }

        public static bool visible { get; set; } = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
