using System;
using UnityEngine;

namespace fwp.verbosity
{
    /// <summary>
    /// Sections are flag enums; the toggled flags of each enum type are kept in the player prefs.
    /// </summary>
    public static class Verbosity
    {
        const string ppref_prefix = "verbosity.";

        /// <summary>
        /// One prefs key per enum type, named by its full type name, so same-named enums in other
        /// namespaces keep separate flags.
        /// </summary>
        static string getKey(Type enumType) => ppref_prefix + enumType.FullName;

        static int getFlags(Type enumType) => PlayerPrefs.GetInt(getKey(enumType), 0);

        public static bool isToggled(Enum section)
        {
            if (section == null) return false;
            int value = Convert.ToInt32(section);
            // Zero values such as none are never toggled.
            return value != 0 && (getFlags(section.GetType()) & value) != 0;
        }

        public static void toggle(Enum section)
        {
            Type t = section.GetType();
            // XOR flips every bit of the value, so a combined value flips each of its flags.
            PlayerPrefs.SetInt(getKey(t), getFlags(t) ^ Convert.ToInt32(section));
        }

        public static void clear(Type enumType)
        {
            // Turns every section of that enum off, since a missing key reads as 0.
            PlayerPrefs.DeleteKey(getKey(enumType));
        }

        /// <summary>
        /// Logs only when the section is toggled.
        /// </summary>
        public static void logEnum(Enum section, string msg, object tar = null, string hexColor = null)
        {
            if (!isToggled(section)) return;

            string head = "[" + section + "]";
            if (!string.IsNullOrEmpty(hexColor)) head = "<color=#" + hexColor + ">" + head + "</color>";
            Debug.Log(Time.frameCount + head + " " + msg, tar as UnityEngine.Object);
        }

        public static void flow(string context, string msg)
        {
            Debug.Log(Time.frameCount + "@flow:" + context + " " + msg);
        }
    }
}
