/*
 * Builds a tight formation condition for the brains selected by formationOf, created once and
 * reused across entries.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

[ActionCategory("Ticond Maker")]
public class TicondMakerTightFormation : FsmStateTicondAction
{
    public BrainSelector formationOf;

    protected override Ticond CreateTicond()
    {
        return new TicondTightFormation()
        {
            formationOf= formationOf
        };
    }
}
