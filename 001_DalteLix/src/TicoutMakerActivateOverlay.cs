/*
 * Ticout action that activates the overlay chosen in overlayToActivate through a
 * TicoutActivateOverlay.
 */
using DalteLix.Tico;

public class TicoutMakerActivateOverlay : FsmStateTicoutAction
{
    public TiniesOverlays overlayToActivate;

    protected override Ticout CreateTicout()
    {
        return new TicoutActivateOverlay()
        {
            overlayToActivate = this.overlayToActivate
        };
    }
}
