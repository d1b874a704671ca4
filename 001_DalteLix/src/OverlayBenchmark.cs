/*
 * Two public toggles pass their bool to the inherited toggleRoots, keyed "_bg" for background and
 * "_fg" for foreground.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class OverlayBenchmark : TiniesOverlay
{
    public void toggleBackground(bool value)
    {
        toggleRoots("_bg", value);
    }

    public void toggleForground(bool value)
    {
        toggleRoots("_fg", value);
    }
}
