/*
 * Builds a building-constructed condition over the listed signatures, sharing the same array
 * reference.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

[ActionCategory("Ticond Maker")]
public class TicondMakerIsBuildingConstructed : FsmStateTicondAction
{
    public SignatureBuilding[] signatures;

    protected override Ticond CreateTicond()
    {
        return new TicondIsBuildingConstructed()
        {
            signatures = signatures
        };
    }
}
