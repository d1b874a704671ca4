/*
 * Builds a TicoutLaunchQTE from an FSM object, which gives a null qte when the object is unset or
 * is not a QTE.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerLaunchQTE : FsmStateTicoutAction
{
    [ObjectType(typeof(QTE))]
    public FsmObject qte;

    protected override Ticout CreateTicout()
    {
        return new TicoutLaunchQTE()
        {
            qte = qte.Value as QTE
        };
    }
}
