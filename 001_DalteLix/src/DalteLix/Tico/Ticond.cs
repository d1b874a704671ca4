/*
 * Base condition: subclasses compute a raw result, and the public check can invert it.
 */
using System;
using UnityEngine;

namespace DalteLix.Tico {
    [Serializable]
    public abstract class Ticond {
        public bool not;

        /// <summary>
        /// The not flag flips the raw result: raw true with not set gives false.
        /// </summary>
        public bool IsSatisfied() => Satisfied() != not;

        protected abstract bool Satisfied();

        public virtual void DisplayAt(Vector3 position) {
        }

        public virtual Vector2 GetVisualSize() => Vector2.zero;

        public virtual void Hide() {
        }

        /// <summary>
        /// Reports the raw result, without the not flag applied.
        /// </summary>
        public virtual string stringify() => $"{GetType()} satisfied:{Satisfied()}";
    }
}
