using UnityEngine;

namespace fwp.settings
{
    /// <summary>
    /// The user's settings, one value per key, kept in the player prefs. A bool is stored as an int
    /// (1 or 0).
    /// </summary>
    public static class MgrUserSettings
    {
        public static bool getBool(string key, bool defaultValue) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        public static void setBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);

        public static int getInt(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);
        public static void setInt(string key, int value) => PlayerPrefs.SetInt(key, value);

        public static float getFloat(string key, float defaultValue) => PlayerPrefs.GetFloat(key, defaultValue);
        public static void setFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);

        public static string getString(string key, string defaultValue) => PlayerPrefs.GetString(key, defaultValue);
        public static void setString(string key, string value) => PlayerPrefs.SetString(key, value);
    }
}
