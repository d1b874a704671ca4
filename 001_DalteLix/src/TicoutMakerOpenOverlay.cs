/*
 * Builds a TicoutOpenOverlay that targets the TiniesOverlays value chosen in the inspector.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerOpenOverlay : FsmStateTicoutAction
{
    public TiniesOverlays overlay;

    protected override Ticout CreateTicout()
    {
        return new TicoutOpenOverlay()
        {
            overlay = overlay,
        };
    }
}
