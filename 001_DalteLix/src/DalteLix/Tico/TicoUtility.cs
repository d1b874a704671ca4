/*
 * Runs a set of actions only when every condition in a set holds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalteLix.Tico {
    public static class TicoUtility {
        public static void ExecuteAllIfConditionsAreSatisfied(IEnumerable<Ticond> ticonds, IEnumerable<Ticout> ticouts) {
            if(ConditionsAreSatisfied(ticonds)) {
                ExecuteAll(ticouts);
            }
        }

        public static void ExecuteAll(IEnumerable<Ticout> ticouts) {
            if(ticouts is null) {
                return;
            }

            foreach(var ticout in ticouts) {
                // Skips null actions, and starts each action without a completion callback.
                ticout?.Execute();
            }
        }

        public static bool ConditionsAreSatisfied(IEnumerable<Ticond> ticonds) {
            // A null set holds no conditions, so it counts as satisfied.
            if(ticonds is null) {
                return true;
            }

            foreach(var ticond in ticonds) {
                // A null condition counts as unsatisfied, and the scan stops at the first failure.
                if(ticond?.IsSatisfied() != true) {
                    return false;
                }
            }
            return true;
        }
    }
}
