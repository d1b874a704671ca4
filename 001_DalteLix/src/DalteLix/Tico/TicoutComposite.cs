using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalteLix.Tico {

    /// <summary>
    /// Base class for a <see cref="Ticout"/> that executes a list of child ticouts in order.
    /// </summary>
    public abstract class TicoutComposite : Ticout {
        /// <summary>
        /// Built lazily on the first Execute and reused on later runs.
        /// </summary>
        private List<Ticout> ticouts;

        protected abstract void CreateTicouts(List<Ticout> container);

        public sealed override void Execute(Action onDone)
        {
            if(ticouts is null) {
                ticouts = new List<Ticout>();
                CreateTicouts(ticouts);
            }
            ExecuteTicouts(onDone);
        }

        private void ExecuteTicouts(Action onDone)
        {
            var bypassChildren = BypassChildrenDoneEvent();
            var ticoutsDone = 0;

            foreach(Ticout ticout in ticouts) {
                // onDone fires after the last child reports; null children never report, so onDone
                // then never fires.
                ticout?.Execute(() => {
                    ticoutsDone++;
                    if(!bypassChildren && ticoutsDone == ticouts.Count) {
                        onDone?.Invoke();
                    }
                });
            }
            // In bypass mode, or with no children, onDone fires at once and child completions are ignored.
            if(bypassChildren || ticouts.Count == 0)
            {
                onDone?.Invoke();
            }
        }

        protected virtual bool BypassChildrenDoneEvent() => false;
    }
}
