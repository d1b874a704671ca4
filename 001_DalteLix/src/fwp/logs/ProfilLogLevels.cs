/*
 * Pushes the asset's fields into the engine's global logger and its per-type stack trace modes,
 * but only when apply is called; the settings hold until something sets them again.
 */
using UnityEngine;

namespace fwp.logs
{
    /// <summary>
    /// Log setup of one kind of session: which log types reach the console and how much stack
    /// trace each keeps.
    /// </summary>
    [CreateAssetMenu(menuName = "fwp/logs/profil")]
    public class ProfilLogLevels : ScriptableObject
    {
        public bool logEnabled = true;
        public LogType filter = LogType.Log;

        public StackTraceLogType traceLog = StackTraceLogType.ScriptOnly;
        public StackTraceLogType traceWarning = StackTraceLogType.ScriptOnly;
        public StackTraceLogType traceError = StackTraceLogType.ScriptOnly;
        public StackTraceLogType traceException = StackTraceLogType.ScriptOnly;

        public void apply()
        {
            // Setting logEnabled to false turns the default logger off, whatever the filter says.
            Debug.unityLogger.logEnabled = logEnabled;
            Debug.unityLogger.filterLogType = filter;

            Application.SetStackTraceLogType(LogType.Log, traceLog);
            Application.SetStackTraceLogType(LogType.Warning, traceWarning);
            Application.SetStackTraceLogType(LogType.Error, traceError);
            // Asserts have no field of their own and follow the error trace mode.
            Application.SetStackTraceLogType(LogType.Assert, traceError);
            Application.SetStackTraceLogType(LogType.Exception, traceException);
        }
    }
}
