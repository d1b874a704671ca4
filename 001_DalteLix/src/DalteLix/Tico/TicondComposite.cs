/*
 * Base for conditions whose result combines an array of sub-conditions.
 */
using UnityEngine;


namespace DalteLix.Tico {
    public abstract class TicondComposite : Ticond {
        [SerializeReference, SubclassSelector]
        public Ticond[] subTiconds;
    }
}
