/*
 * Builds a TicoutEndCinematicEvent that carries the Fsm this action belongs to.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerEndCinematicEvent : FsmStateTicoutAction
{
    protected override Ticout CreateTicout()
    {
        return new TicoutEndCinematicEvent()
        {
            fsm = Fsm,
        };
    }
}
