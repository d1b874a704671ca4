/*
 * While enabled, listens to Unity's log callback and keeps the most recent messages of every type
 * except plain logs and warnings, each tagged with its frame number, then draws them as one label
 * in OnGUI.
 */
using System.Collections.Generic;
using UnityEngine;

namespace fwp.debug
{
    /// <summary>
    /// Keeps the last errors and exceptions logged and draws them on screen.
    /// </summary>
    public class ErrorCatcherDisplay : MonoBehaviour
    {
        const int maxLines = 10;

        readonly List<string> lines = new List<string>();

        void OnEnable()
        {
            Application.logMessageReceived += onLog;
        }

        void OnDisable()
        {
            Application.logMessageReceived -= onLog;
        }

        void onLog(string condition, string stackTrace, LogType type)
        {
            // Errors, asserts and exceptions pass. Stack traces are not kept.
            if (type == LogType.Log || type == LogType.Warning) return;

            lines.Add(Time.frameCount + " " + type + ": " + condition);
            // When the eleventh line arrives, the oldest is dropped, so at most maxLines are
            // shown.
            if (lines.Count > maxLines) lines.RemoveAt(0);
        }

        void OnGUI()
        {
            if (lines.Count == 0) return;
            GUI.Label(new Rect(10f, 10f, Screen.width - 20f, Screen.height - 20f), string.Join("\n", lines));
        }
    }
}
