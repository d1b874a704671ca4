/*
 * Overlay call action whose overlay is chosen in the inspector.
 */
using UnityEngine;


public class MakerCallOverlayAny : MakerCallOverlay {
    public TiniesOverlays overlayToOpen;
    protected override TiniesOverlays GetOverlayToOpen() {
        return overlayToOpen;
    }
}
