// Stand-in for UnityEngine's PlayerPrefs: kept in one file under Application.persistentDataPath, loaded on first use, written by Save() and at quit.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Stored
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Dictionary<string, object> s_Values;

        /// <summary>
        /// Unity keeps these values in the registry on Windows and in a plist on macOS, not in a
        /// JSON file under persistentDataPath.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        Stored stored = JsonConvert.DeserializeObject<Stored>(File.ReadAllText(FilePath));
                        foreach (KeyValuePair<string, int> p in stored.ints)
                            s_Values[p.Key] = p.Value;
                        foreach (KeyValuePair<string, float> p in stored.floats)
                            s_Values[p.Key] = p.Value;
                        foreach (KeyValuePair<string, string> p in stored.strings)
                            s_Values[p.Key] = p.Value;
                    }
                }
                return s_Values;
            }
        }

        // A new start of the program: what was not saved is gone, and the file is read again on first use.
        internal static void Reset() => s_Values = null;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static void SetFloat(string key, float value) => Values[key] = value;

        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value ?? "";

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void DeleteKey(string key) => Values.Remove(key);

        public static void Save()
        {
            Stored stored = new Stored();
            foreach (KeyValuePair<string, object> p in Values)
            {
                if (p.Value is int i)
                    stored.ints[p.Key] = i;
                else if (p.Value is float f)
                    stored.floats[p.Key] = f;
                else
                    stored.strings[p.Key] = (string)p.Value;
            }
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(stored, Formatting.Indented));
        }
    }
}
