/*
 * A condition whose raw result is a fixed, serialized flag.
 */
using System;

using UnityEngine;

namespace DalteLix.Tico {
    [Serializable]
    public class TicondDebug : Ticond {
        public bool value;
        protected override bool Satisfied() => value;
    }
}
