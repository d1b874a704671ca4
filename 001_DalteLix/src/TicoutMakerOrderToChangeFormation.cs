/*
 * Builds a formation-change order from a Formation value nested in TicoutOrderToChangeFormation;
 * the static using brings that class's nested members into scope.
 */
using HutongGames.PlayMaker;
using static TicoutOrderToChangeFormation;

public class TicoutMakerOrderToChangeFormation : FsmStateTicoutOrderAction
{
    public TicoutOrderToChangeFormation.Formation formation;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToChangeFormation()
        {
            formation = formation
        };
    }
}
