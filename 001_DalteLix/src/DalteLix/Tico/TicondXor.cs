/*
 * Holds when exactly one sub-condition holds: results true, false, true return false at the second
 * true; false, true, false give true; an empty list gives false.
 */
using System;

namespace DalteLix.Tico {
    [Serializable, AddTypeMenu("Operator/Xor")]
    public sealed class TicondXor : TicondComposite {
        protected override bool Satisfied() {
            bool satisfied = false;
            foreach(var ticond in subTiconds) {
                if(ticond.IsSatisfied()) {
                    if(satisfied) {
                        return false;
                    }
                    satisfied = true;
                }
            }
            return satisfied;
        }
    }
}
