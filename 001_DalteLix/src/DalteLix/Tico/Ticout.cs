using Cysharp.Threading.Tasks;
using System;
using DalteLix.Factory;
using UnityEngine;

using Logger = DalteLix.Debug.Logger;
using Object = UnityEngine.Object;

namespace DalteLix.Tico {

    [Serializable]
    public abstract class Ticout : Factory.IProduct {
        public string description;

        protected static readonly Logger logger = new Logger(nameof(Ticout));

        /// <summary>
        /// Called by a ticond/tico when all conditions are satisfied.
        /// </summary>
        /// <param name="onDone">The callback to execute when an async ticout is done.</param>
        /// <remarks>Async ticouts must call onDone explicitly. Non-async ticouts may call onDone immediately.</remarks>
        public abstract void Execute(Action onDone);

        protected virtual bool IsVerbose() => false;

        /// <summary>
        /// Completes only when the implementation calls onDone; one that never does leaves the task
        /// pending.
        /// </summary>
        public UniTask ExecuteAsync()
        {
            bool done = false;
            Execute(() => done = true);
            return UniTask.WaitUntil(() => done);
        }

        /// <summary>
        /// No callback, so completion is not tracked.
        /// </summary>
        public void Execute() => Execute(null);

        #region IProduct

        void Factory.IProduct.Initialize() {
        }

        void Factory.IProduct.Recycle() {
        }

        #endregion

        protected void log(string msg, object tar = null) {
            if(!IsVerbose()) {
                return;
            }
            UnityEngine.Debug.Log(string.Format("<b>{0}</b>\t", GetType()) + msg, tar as Object);
        }
    }
}
