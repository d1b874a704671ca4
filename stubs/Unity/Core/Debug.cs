// Stand-in for UnityEngine's Debug: writes the game's log to the console.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum StackTraceLogType
    {
        None,
        ScriptOnly,
        Full
    }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;

        // Exceptions always pass; other types pass up to the filter's severity, as Unity orders them.
        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled)
                return false;
            return logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType;
        }
    }

    public static class Debug
    {
#if DEVELOPMENT_BUILD
        public static bool isDebugBuild => true;
#else
        public static bool isDebugBuild => false;
#endif

        public static Logger unityLogger { get; private set; } = new Logger();

        internal static void Reset() => unityLogger = new Logger();

        static void Write(LogType type, string message, string stackTrace)
        {
            if (!unityLogger.IsLogTypeAllowed(type))
                return;
            string prefix = type switch
            {
                LogType.Warning => "warning: ",
                LogType.Error => "error: ",
                LogType.Assert => "assert: ",
                LogType.Exception => "exception: ",
                _ => ""
            };
            Console.Out.WriteLine(prefix + message);
            if (type == LogType.Exception && stackTrace.Length > 0)
            {
                Console.Out.WriteLine(stackTrace);
            }
            Application.RaiseLog(message, stackTrace, type);
        }

        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Write(LogType.Log, Text(message), "");

        public static void Log(object message, Object context) => Write(LogType.Log, Text(message), "");

        public static void LogWarning(object message) => Write(LogType.Warning, Text(message), "");

        public static void LogWarning(object message, Object context) => Write(LogType.Warning, Text(message), "");

        public static void LogError(object message) => Write(LogType.Error, Text(message), "");

        public static void LogError(object message, Object context) => Write(LogType.Error, Text(message), "");

        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            string trace = exception.StackTrace ?? "";
            int cut = trace.IndexOf("\n   at InvokeStub_", StringComparison.Ordinal);
            if (cut < 0)
            {
                cut = trace.IndexOf("\n   at System.Reflection.", StringComparison.Ordinal);
            }
            if (cut >= 0)
            {
                trace = trace.Substring(0, cut);
            }
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, trace);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }

    }
}
