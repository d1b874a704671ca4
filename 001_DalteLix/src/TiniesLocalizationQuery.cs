/*
 * String extensions that make sure the localization minds exist, then fetch localized text by key.
 * The text can also be parsed as a dialog line or looked up from a biome name.
 */
using fwp.localizator;
using fwp.verbosity;
using UnityEngine;

public static class TiniesLocalizationQuery {
    public static bool IsReady => TiniesLocalizatorMinds.IsReady;

    public static string extractLocalization(this string uid) {
        TiniesLocalizatorMinds.Presence();
        var found = LocalizationQuery.GetContent(uid);

        if (LocalizationMind.Verbose || Verbosity.isToggled(VerbosityUniversal.Lang)) {
            Debug.Log($"loca.extract <b>{uid}</b> (save:{LocalizatorMinds.Languages.getLanguage()})): " + " >>> <b>" + found + "</b>");
        }

        return found;
    }
    public static string extractParsed(this string uid) {
        return DialogTextParser.parseLine(extractLocalization(uid));
    }

    public static string extractBiome(TinyBiome biome) {
        TiniesLocalizatorMinds.Presence();
        // The key is biome_ followed by the enum name.
        return extractLocalization("biome_" + biome.ToString());
    }
}
