/*
 * Subscreen that opens the shared Map instance when it appears instantly, and closes it when it
 * disappears instantly or is disposed.
 */
using UnityEngine;

public class UIMapMenu : UIOverlaySubscreen
{
    /// <summary>
    /// Appear without transition
    /// </summary>
    public override void AppearInstantly()
    {
        base.AppearInstantly();

        DalteLix.Map.Map.instance.Open();
    }

    /// <summary>
    /// Disappear without transition
    /// </summary>
    public override void DisappearInstantly()
    {
        // The map is closed before the base disappearance here, but after it in Dispose.
        DalteLix.Map.Map.instance.Close();
        base.DisappearInstantly();
    }

    public override void Dispose()
    {
        base.Dispose();
        DalteLix.Map.Map.instance.Close();
    }
}
