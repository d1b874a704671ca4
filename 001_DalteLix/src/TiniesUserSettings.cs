/*
 * Holds one constant string key, named for a file selection preference.
 */
using UnityEngine;

public static class TiniesUserSettings
{
    public const string _pref_fileSelection = "file_selection";
}
