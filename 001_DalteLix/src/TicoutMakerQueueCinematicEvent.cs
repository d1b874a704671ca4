/*
 * Builds a TicoutQueueCinematicEvent that carries the FSM name as a plain string.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerQueueCinematicEvent : FsmStateTicoutAction
{
    public string fsmName;

    protected override Ticout CreateTicout()
    {
        return new TicoutQueueCinematicEvent()
        {
            fsmName = fsmName,
        };
    }
}
