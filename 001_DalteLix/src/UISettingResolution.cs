/*
 * Resolution row listing monitor resolutions as strings. The chosen string is stored as the
 * resolution config, and the config supplies the display index when the row loads.
 */
using UnityEngine;

public class UISettingResolution : UiSettingInt
{
    protected override void InitValues()
    {
        base.InitValues();

        valuesToDisplay = TonfScreenResolution.GetMonitorResolutions(false, false);
    }

    protected override void ReactLabel()
    {
        base.ReactLabel();
        // Replaces the localized text that the base class set with the raw, unlocalized resolution
        // string.
        valueTxt.SetText(valuesToDisplay[currentValue]);
    }

    protected override void InjectConf()
    {
        var res = valuesToDisplay[currentValue];
        TiniesUserConfs.graphics_screen_resolution.set(res, true);
    }

    protected override int GetConf()
    {
        return TiniesUserConfs.graphics_screen_resolution.getDisplayResolutionIndex();
    }
}
