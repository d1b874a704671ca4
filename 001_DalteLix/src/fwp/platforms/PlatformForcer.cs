using UnityEngine;

namespace fwp.platforms
{
    /// <summary>
    /// Debug override of the platform the game behaves as; the forced platform is kept in the
    /// player prefs, none when nothing is forced.
    /// </summary>
    public static class PlatformForcer
    {
        public enum Platform
        {
            none,
            NintendoSwitch_Portrait,
            NintendoSwitch_Landscape,
            Playstation,
        }

        const string ppref = "platforms.forced";

        public static Platform Current => (Platform)PlayerPrefs.GetInt(ppref, (int)Platform.none);

        public static bool IsSet => Current != Platform.none;

        public static bool IsSwitch => Current == Platform.NintendoSwitch_Portrait || Current == Platform.NintendoSwitch_Landscape;
    }
}
