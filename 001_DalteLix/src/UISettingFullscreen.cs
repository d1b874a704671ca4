/*
 * Boolean fullscreen row that reads and writes the user fullscreen config, using two localization
 * keys as its value labels.
 */
using UnityEngine;

public class UISettingFullscreen : UiSettingBool
{
    [SerializeField] string loca_yes;
    [SerializeField] string loca_no;

    protected override void InitValues()
    {
        base.InitValues();
        // Index 0 is false (loca_no) and index 1 is true (loca_yes), matching how UiSettingBool
        // indexes its labels.
        valuesToDisplay = new string[] { loca_no, loca_yes };
    }

    protected override bool GetConf()
    {
        return TiniesUserConfs.graphics_screen_fullscreen.get();
    }

    protected override void InjectConf()
    {
        TiniesUserConfs.graphics_screen_fullscreen.set(currentValue, true);
    }
}
