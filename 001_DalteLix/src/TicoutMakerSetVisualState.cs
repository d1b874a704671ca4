/*
 * Builds a ticout that applies the named visual state string to the target presence.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetVisualState : FsmStateTicoutAction
{
    public TiniesPresence visualTarget;
    public string state;

    protected override Ticout CreateTicout()
    {
        return new TicoutVisualState
        {
            target = visualTarget,
            state = state
        };
    }
}
