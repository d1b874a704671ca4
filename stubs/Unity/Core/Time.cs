// Stand-in for UnityEngine's Time: advanced by the stand-in's player loop, a fixed 1/60 s a frame.
namespace UnityEngine
{
    public static class Time
    {
        internal const double FrameStep = 1.0 / 60.0;
        internal const double Epsilon = 1e-6;

        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_Realtime;
        internal static double s_FixedTime;
        internal static double s_LevelLoadTime;
        internal static float s_DeltaTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = (float)FrameStep;

        public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);

        public static float deltaTime => s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime;

        public static float unscaledTime => (float)s_UnscaledTime;

        public static float unscaledDeltaTime => (float)FrameStep;

        /// <summary>
        /// Unity reads a wall clock here; this moves only with Advance, by 1/60 s a frame, so it
        /// stands still while no frame runs and ignores timeScale.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_Realtime;

        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoadTime);

        public static int frameCount => s_FrameCount;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value <= 0f ? 0.0001f : value; }
        }

        internal static void MarkLevelLoaded()
        {
            s_LevelLoadTime = s_Time;
        }

        internal static void Advance()
        {
            s_DeltaTime = (float)(FrameStep * s_TimeScale);
            s_Time += FrameStep * s_TimeScale;
            s_UnscaledTime += FrameStep;
            s_Realtime += FrameStep;
            s_FrameCount++;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_Realtime = 0;
            s_FixedTime = 0;
            s_LevelLoadTime = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
            s_InFixedStep = false;
            s_TimeScale = 1f;
            s_FixedDeltaTime = (float)FrameStep;
        }
    }
}
