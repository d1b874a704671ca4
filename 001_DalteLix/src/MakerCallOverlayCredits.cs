/// <summary>
/// Opens the credits overlay, forcing a circle fade, biome clearing and no wait for closing. It
/// sets travel home on the opened credits before finishing.
/// </summary>
public class MakerCallOverlayCredits : MakerCallOverlay {
    protected override TiniesOverlays GetOverlayToOpen() {
        return TiniesOverlays.credits;
    }

    public override void OnEnter() {
        waitForOverlayClosing = false;
        removeBiome = true;
        circleFadeOnSelection = true;
        base.OnEnter();
    }

    protected override void onOverlayPresence(TiniesOverlay ovl) {
        if (ovl is OverlayCredits oc) {
            oc.setTravelHome();
        }
        base.onOverlayPresence(ovl);
    }
}
