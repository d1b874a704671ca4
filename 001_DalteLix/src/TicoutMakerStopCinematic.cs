/*
 * Builds a ticout without parameters that stops a cinematic.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerStopCinematic : FsmStateTicoutAction
{
    protected override Ticout CreateTicout()
    {
        return new TicoutStopCinematic();
    }
}
