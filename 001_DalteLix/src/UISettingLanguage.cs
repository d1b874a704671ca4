/*
 * Language row whose value is an index into the supported language ids. Writing converts the
 * selected id to an IsoLanguages value and stores it; reading finds the stored value's index.
 */
using fwp.localizator;
using UnityEngine;

public class UISettingLanguage : UiSettingInt
{
    protected override void InitValues()
    {
        valuesToDisplay = TonfLanguage.GetSupportedLUIDs();
    }

    /////////

    protected override void InjectConf()
    {
        var iso = DisplayValueToIso(valuesToDisplay[currentValue]);
        TiniesUserConfs.conf_language.set((int)iso, true);
    }

    IsoLanguages DisplayValueToIso(string luid)
    {
        // Keeps only the text after the first underscore before comparing it with enum names; for
        // example, a_b becomes b.
        if (luid.Contains("_"))
        {
            luid = luid.Substring(luid.IndexOf("_") + 1);
        }

        foreach (var aLang in TonfLanguage.GetSupportedIsos())
        {
            if (aLang.ToString() == luid)
            {
                return aLang;
            }
        }

        // No match yields the enum's default value.
        return default;
    }

    protected override int GetConf()
    {
        var lang = (IsoLanguages)TiniesUserConfs.conf_language.get();

        var displayValues = TonfLanguage.GetSupportedIsos();
        // The index comes from GetSupportedIsos but is used against the GetSupportedLUIDs list, so
        // both lists must share order.
        for (int i = 0; i < displayValues.Length; i++)
        {
            if (displayValues[i] == lang)
            {
                return i;
            }
        }

        // A stored language that is not supported selects index 0.
        return 0;
    }
}
