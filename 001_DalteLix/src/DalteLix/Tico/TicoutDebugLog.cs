/*
 * Logs a message with an optional context object and reports completion at once, since nothing
 * runs asynchronously.
 */
using System;
using UnityEngine;

namespace DalteLix.Tico {
    [Serializable]
    public class TicoutDebugLog : Ticout {
        public string message;
        public UnityEngine.Object context;

        public override void Execute(Action onDone) {
            UnityEngine.Debug.Log(message, context);
            onDone?.Invoke();
        }
    }
}
