/*
 * Creates the languages, sheets and dialog minds once at runtime load, and again on demand through
 * Presence before a lookup.
 */
using fwp.localizator;
using UnityEngine;

public static class TiniesLocalizatorMinds {
    public static bool IsReady => LocalizatorMinds.Languages != null;

    [RuntimeInitializeOnLoadMethod]
    static void init() {
        // Each check relies on the constructor registering the new instance, as TiniesLanguages
        // does.
        if (LocalizatorMinds.Languages == null) { new TiniesLanguages(); }
        if (LocalizatorMinds.Sheets    == null) { new SheetsMind();    }
        if (LocalizatorMinds.Dialogs   == null) { new TiniesDialog();    }
    }

    public static void Presence() {
        init();
    }

}
