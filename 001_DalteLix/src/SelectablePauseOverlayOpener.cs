/*
 * Toggle-overlay selectable that opens the pause overlay on a START press, refused while the metro
 * map or decorator overlay is open. Its opening and closing hooks only forward to the base.
 */
using System;

using UnityEngine;

public class SelectablePauseOverlayOpener : SelectableToggleOverlay
{
    protected override Type[] GetOverlayBlockerTypes()
    {
        return new Type[]
        {
            typeof(OverlayMapMetro),
            typeof(OverlayDecorator),
        };
    }

    protected override bool SolveOpeningButton(InputButtons button)
    {
        return button == InputButtons.START;
    }

    protected override TiniesOverlays OverlayToOpen()
    {
        return TiniesOverlays.pause;
    }

    protected override void OnOverlayOpening()
    {
        base.OnOverlayOpening();
    }

    protected override void OnOverlayClosed()
    {
        base.OnOverlayClosed();
    }
}
