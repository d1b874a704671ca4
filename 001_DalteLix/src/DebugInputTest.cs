/*
 * Opens the input controller overlay once this object's late setup runs.
 */
using UnityEngine;

public class DebugInputTest:TiniesObject
{
    protected override void setupLate()
    {
        base.setupLate();
        TiniesOverlay.openOverlay(TiniesOverlays.inputController);
    }
}
