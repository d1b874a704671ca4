// Stand-in for UnityEngine's Application: a player that runs in the stand-in loop; folders under the system temp folder.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        Switch = 32,
        LinuxHeadlessSimulation = 35,
        EmbeddedLinuxArm64 = 39,
        EmbeddedLinuxX64 = 41,
        LinuxServer = 43,
        WindowsServer = 44,
        OSXServer = 45
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback cb = logMessageReceived;
            if (cb != null)
            {
                cb(condition, stackTrace, type);
            }
        }

        static string Root => Path.Combine(Path.GetTempPath(), "DalteLix");

        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Root, "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// A folder under the system temp folder, whereas Unity gives the player's own data folder.
        /// </summary>
        public static string dataPath => Path.Combine(Root, "Data");

        static bool s_StreamingAssetsLaid;

        // The files a player build ships in StreamingAssets (beside the program) are laid out here on first use.
        public static string streamingAssetsPath
        {
            get
            {
                string path = Path.Combine(Root, "Data", "StreamingAssets");
                if (!s_StreamingAssetsLaid)
                {
                    s_StreamingAssetsLaid = true;
                    string shipped = Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets");
                    if (Directory.Exists(shipped))
                    {
                        foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
                        {
                            string target = Path.Combine(path, Path.GetRelativePath(shipped, file));
                            Directory.CreateDirectory(Path.GetDirectoryName(target));
                            File.Copy(file, target, true);
                        }
                    }
                }
                return path;
            }
        }

        public static bool isPlaying => true;

        public static bool isEditor => false;

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// A fixed value here; Unity gives the version set in the player settings.
        /// </summary>
        public static string version => "1.0";

        public static int targetFrameRate { get; set; } = -1;

        internal static bool s_QuitRequested;

        public static void Quit()
        {
            s_QuitRequested = true;
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Empty body: nothing is opened, while Unity hands the URL to the system.
        /// </summary>
        public static void OpenURL(string url)
        {
        }

        static readonly System.Collections.Generic.Dictionary<LogType, StackTraceLogType> s_StackTraceLogTypes = new System.Collections.Generic.Dictionary<LogType, StackTraceLogType>();

        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) => s_StackTraceLogTypes[logType] = stackTraceType;

        internal static void Reset()
        {
            s_QuitRequested = false;
            targetFrameRate = -1;
            s_StackTraceLogTypes.Clear();
            Debug.Reset();
        }
    }
}
