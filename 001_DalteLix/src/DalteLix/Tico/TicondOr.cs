/*
 * Holds as soon as any sub-condition holds, each after its own not flag; an empty list does not
 * hold.
 */
using System;
using UnityEngine;

namespace DalteLix.Tico {
    [Serializable, AddTypeMenu("Operator/Or")]
    public sealed class TicondOr : TicondComposite {
        protected override bool Satisfied() {
            foreach(var ticond in subTiconds) {
                if(ticond.IsSatisfied()) {
                    return true;
                }
            }
            return false;
        }
    }
}
