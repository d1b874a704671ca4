/*
 * Holds only when every sub-condition holds, each after its own not flag, and stops at the first
 * failure; an empty list holds.
 */
using System;

namespace DalteLix.Tico {
    [Serializable, AddTypeMenu("Operator/And")]
    public sealed class TicondAnd : TicondComposite {
        protected override bool Satisfied() {
            foreach(var ticond in subTiconds) {
                if(!ticond.IsSatisfied()) {
                    return false;
                }
            }
            return true;
        }
    }
}
