/*
 * Ticond state action that builds a zopo box count condition from the configured team and number
 * comparator.
 */
using DalteLix.Tico;
using UnityEngine;

#region MAKER


public class TicondMakerZopoBoxCount : FsmStateTicondAction {
    public ZopoTicoTeam zopo;
    public NumberComparator comparator;
    protected override Ticond CreateTicond() {
        return new TicondZopoBoxCount() {
            zopo = zopo,
            comparator = comparator
        };
    }
}
#endregion
