/*
 * Gives each game module its own switch and log channel on top of the fwp.verbosity Verbosity
 * class. The boolean properties ask Verbosity whether a section is toggled on. The static logging
 * methods forward a message to Verbosity.logEnum, passing a section, an optional context object
 * and a fixed six-character string that differs per method. Each logging method carries two
 * Conditional attributes, so the compiler keeps a call only where UNITY_EDITOR or the terbosity
 * symbol is defined; elsewhere the call and its arguments are removed. flow is the one method that
 * is always compiled in, and it also feeds DebugTiniesEvents.
 */
using System.Diagnostics;

using fwp.verbosity;
using fwp.debug;

// this class is useful to define verbosity per module
public class Terbosity {

    /// <summary>
    /// Symbol name used by every Conditional attribute below; defining "terbosity" in a build's
    /// scripting symbols keeps the logging calls outside the editor.
    /// </summary>
    private const string SYMBOL_TERBOSITY = "terbosity";

    /// <summary>
    /// Casts to System.Enum so the same Verbosity.isToggled overload serves both TerbositySection
    /// and VerbosityUniversal values.
    /// </summary>
    public static bool IsToggled ( TerbositySection section ) {
        return Verbosity.isToggled((System.Enum)section);
    }

    /// <summary>
    /// Save, Audio, Input and Video read the shared VerbosityUniversal sections; the properties
    /// below them read this game's TerbositySection values.
    /// </summary>
    public static bool Save { get { return Verbosity.isToggled(fwp.verbosity.VerbosityUniversal.Save); } }
    public static bool Audio { get { return Verbosity.isToggled(fwp.verbosity.VerbosityUniversal.Audio); } }
    public static bool Input { get { return Verbosity.isToggled(fwp.verbosity.VerbosityUniversal.Input); } }
    /// <summary>
    /// Calls Verbosity directly rather than through IsToggled; both paths pass the same enum value.
    /// </summary>
    public static bool Interactor { get { return Verbosity.isToggled(TerbositySection.interactor); } }
    public static bool Video { get { return Verbosity.isToggled(fwp.verbosity.VerbosityUniversal.Video); } }
    public static bool Village { get { return IsToggled(TerbositySection.village); } }
    public static bool Construction { get { return IsToggled(TerbositySection.construction); } }
    public static bool Menuing { get { return IsToggled(TerbositySection.menuing); } }
    public static bool Activities { get { return IsToggled(TerbositySection.activities); } }
    public static bool Popcorn { get { return IsToggled(TerbositySection.popcorn); } }
    /// <summary>
    /// Maps to the enum member spelled encylo, as is the encyclo logger below.
    /// </summary>
    public static bool Encyclo { get { return IsToggled(TerbositySection.encylo); } }
    

    /// <summary>
    /// Not Conditional, so it runs in every build; context is passed only to Verbosity.flow, and
    /// DebugTiniesEvents receives just msg.
    /// </summary>
    public static void flow(string context, string msg) {
        Verbosity.flow(context, msg);
        // The null-conditional skips the event when no DebugTiniesEvents instance exists, instead
        // of throwing.
        DebugTiniesEvents.instance?.addEvent(msg);
    }

    /// <summary>
    /// With two Conditional attributes the call is compiled in when either symbol is defined, not
    /// only when both are.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void save(string msg, object tar = null) { Verbosity.logEnum(fwp.verbosity.VerbosityUniversal.Save, msg, tar, "eb1ea7"); }

    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void fmod(string msg, object tar = null, bool debugView = false) {
        Verbosity.logEnum(fwp.verbosity.VerbosityUniversal.Audio, msg, tar, "0f28f7");
        if (debugView) {
            // The "as" cast yields null when tar is null or not a Component, so logEvent then gets
            // no component.
            DebugFmod.logEvent(msg, tar as UnityEngine.Component);
        }
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void localization(string msg, object tar = null, bool debugView = false) {
        // Logs under the Localization section but, with debugView set, uses the same
        // DebugFmod.logEvent as fmod.
        Verbosity.logEnum(fwp.verbosity.VerbosityUniversal.Localization, msg, tar, "0f99f7");
        if (debugView) {
            DebugFmod.logEvent(msg, tar as UnityEngine.Component);
        }
    }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void input(string msg, object tar = null) { Verbosity.logEnum(fwp.verbosity.VerbosityUniversal.Input, msg, tar, "765432"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void fsm(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.fsm, msg, tar, "305983"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void menuing(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.menuing, msg, tar, "835930"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void interactor(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.interactor, msg, tar, "293740"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void brain(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.brain, msg, tar, "658392"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void postal(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.postal, msg, tar, "912746"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void dialogs(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.dialogs, msg, tar, "55aa55"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void stream(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.stream, msg, tar, "5555aa"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void care(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.care, msg, tar, "449922"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void quest(string msg, object owner = null) { Verbosity.logEnum(TerbositySection.quest, msg, owner, "55dd33"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void encyclo(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.encylo, msg, tar, "5eff64"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void map(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.map, msg, tar, "654783"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void construction(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.construction, msg, tar, "982356"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void village(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.village, msg, tar, "912849"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void video(string msg, object tar = null) { Verbosity.logEnum(fwp.verbosity.VerbosityUniversal.Video, msg, tar, "874563"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void facto(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.factory, msg, tar, "778899"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void spawn(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.spawn, msg, tar, "112233"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void popcorn(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.popcorn, msg, tar, "556677"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void activities(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.activities, msg, tar, "667788"); }
    [Conditional("UNITY_EDITOR")]
    [Conditional(SYMBOL_TERBOSITY)]
    public static void ticos(string msg, object tar = null) { Verbosity.logEnum(TerbositySection.tico, msg, tar, "445566"); }
}
