/*
 * Builds a ticout that unlocks a wheel slot, with the increment flag on by default.
 */
using UnityEngine;
using DalteLix.Tico;

public class TicoutMakerUnlockWheelSlot : FsmStateTicoutAction
{
    public bool increment = true;
    protected override Ticout CreateTicout()
    {
        return new TicoutUnlockWheelSlot
        {
            unlockIncrement = this.increment
        };
    }
}
