/*
 * Condition action whose TicondDialog tests the dialog given by dialogUid.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class MakerIsDialogPlayed : FsmStateTicondAction
{
    public string dialogUid;

    protected override Ticond CreateTicond()
    {
        return new TicondDialog() { dialogUid = dialogUid };
    }
}
