/*
 * Builds a TicoutRevealMapArea by copying the Value of each FSM string into a string array; an
 * empty array gives an empty list.
 */
using HutongGames.PlayMaker;
using System.Linq;
using DalteLix.Tico;

public class TicoutMakerRevealMapArea : FsmStateTicoutAction
{
    public FsmString[] miomes;

    protected override Ticout CreateTicout()
    {
        return new TicoutRevealMapArea()
        {
            miomes = miomes.Select(miome => miome.Value).ToArray(),
        };
    }
}
