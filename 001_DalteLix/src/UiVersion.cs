/*
 * Label showing "v" plus the player settings version, followed by " (Demo)" and " (Festival)" when
 * those build flags are set; both can appear, Demo first.
 */
using UnityEngine;

public class UiVersion : UiLabelTemp
{
    protected override string solveLabel()
    {
        string v = "v" + fwp.version.VersionManager.getPlayerSettingsVersion();

        if (TiniesStatics.IsDemo) v += " (Demo)";
        if (TiniesStatics.IsFestival) v += " (Festival)";

        return v;
    }
}
