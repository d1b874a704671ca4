/*
 * Wraps Winston with a fixed channel name and a default Unity context object, so code can log by
 * severity through one instance per channel. Each public method tags the message with a LogLevel
 * and forwards it to the private Log. Log uses the stored context when none is passed and hands
 * everything to Winston.Log, where filtering and formatting happen. The compiler drops calls to
 * the public methods unless UNITY_EDITOR, DEVELOPMENT_BUILD or the WINSTON symbol is defined where
 * the call is compiled.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace DalteLix.Debug
{
    public class Logger
    {
        string channel;
        Object context;

        public Logger(string channel) : this(channel, null)
        {
        }

        public Logger(string channel, Object context)
        {
            this.channel = channel;
            this.context = context;
        }

        /// <summary>
        /// CallerMemberName fills callingMethod with the member that called LogSilly, not LogSilly
        /// itself. The same holds for the other five wrappers.
        /// </summary>
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional(Winston.WINSTON)]
        public void LogSilly(string message, Object context = null, [CallerMemberName] string callingMethod = "")
        {
            Log(LogLevel.Silly, message, context, callingMethod);
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional(Winston.WINSTON)]
        public void LogDebug(string message, Object context = null, [CallerMemberName] string callingMethod = "")
        {
            Log(LogLevel.Debug, message, context, callingMethod);
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional(Winston.WINSTON)]
        public void LogVerbose(string message, Object context = null, [CallerMemberName] string callingMethod = "")
        {
            Log(LogLevel.Verbose, message, context, callingMethod);
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional(Winston.WINSTON)]
        public void LogInfo(string message, Object context = null, [CallerMemberName] string callingMethod = "")
        {
            Log(LogLevel.Info, message, context, callingMethod);
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional(Winston.WINSTON)]
        public void LogWarning(string message, Object context = null, [CallerMemberName] string callingMethod = "")
        {
            Log(LogLevel.Warning, message, context, callingMethod);
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD"), Conditional(Winston.WINSTON)]
        public void LogError(string message, Object context = null, [CallerMemberName] string callingMethod = "")
        {
            Log(LogLevel.Error, message, context, callingMethod);
        }
    private void Log(LogLevel level, string message, Object context, string callingMethod)
        {
            // Passing callingMethod explicitly replaces Winston.Log's own CallerMemberName
            // default, which would otherwise always record Log.
            Winston.Log(level, channel, message, context ?? this.context, callingMethod);
        }
    }
}
