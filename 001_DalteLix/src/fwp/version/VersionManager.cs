using UnityEngine;

namespace fwp.version
{
    /// <summary>
    /// Reads the version set in the player settings, e.g. "1.2.34": the build number is the last
    /// part, "34".
    /// </summary>
    public static class VersionManager
    {
        public static string getPlayerSettingsVersion()
        {
            return Application.version;
        }

        public static string getPlayerSettingsBuildNumber()
        {
            string v = getPlayerSettingsVersion();
            int dot = v.LastIndexOf('.');
            return dot < 0 ? v : v.Substring(dot + 1);
        }
    }
}
