/*
 * Static debug queries: debug mode is off, plus a yellow temporary-feature tag.
 */
using UnityEngine;

public static class TinyQueries {

    public static bool isDebug() {
        return false;
    }

    public static string getTempFeatureStamp() {
        return "<color=yellow>TEMP FEATURE</color>";
    }
}
