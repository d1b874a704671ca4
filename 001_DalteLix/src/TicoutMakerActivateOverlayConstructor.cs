/*
 * Ticout action that passes buildingQuantity, -1 by default, to a TicoutOverlayConstructor; the
 * class is marked obsolete.
 */
using System;
using DalteLix.Tico;

[Obsolete]
public class TicoutMakerActivateOverlayConstructor : FsmStateTicoutAction
{
    protected override Ticout CreateTicout()
    {
        return new TicoutOverlayConstructor()
        {
            buildingQuantity = this.buildingQuantity
        };
    }
    public int buildingQuantity = -1;
}
