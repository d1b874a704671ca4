/*
 * Adds Inspector context-menu entries that each unlock a fixed group of map areas for testing.
 * Every entry is a one-line method that passes one string array to UnlockMiomes. UnlockMiomes
 * walks the array in order and reports each string to
 * GlobalCartographer.Instance.CollectedCairnArea. The groups are plain instance fields, and some
 * share strings, so running several entries reports the same area more than once.
 */
using System;
using UnityEngine;

using fwp.localizator;

public class TestMapHints : MonoBehaviour {

    /// <summary>
    /// ContextMenu adds this label to the component's context menu in the Inspector, and choosing
    /// it calls the method on that component instance.
    /// </summary>
    [ContextMenu("Debug Unlock Forest Bush")]
    void DebugUnlockForestBush() => UnlockMiomes(forest_bush_debugMiomes);
    /// <summary>
    /// Instance field set by a field initializer; the strings must match the area identifiers
    /// CollectedCairnArea expects, because they are passed through unchanged.
    /// </summary>
    string[] forest_bush_debugMiomes = {
            "forest_entrance",
            "forest_strawberries",
            "forest_secret"
        };

    [ContextMenu("Debug Unlock Forest Comeback")]
    void DebugUnlockForestComeback() => UnlockMiomes(forest_comeback_debugMiomes);
    string[] forest_comeback_debugMiomes = {
            "forest_windy",
            "forest_treepond",
            "forest_comeback"
        };

    [ContextMenu("Debug Unlock Forest Cone")]
    void DebugUnlockForestCone() => UnlockMiomes(forest_cone_debugMiomes);
    string[] forest_cone_debugMiomes = {
            "forest_cone",
            "forest_stump",
            "forest_consoudes"
        };

    [ContextMenu("Debug Unlock Forest Hideandseek")]
    void DebugUnlockForestHideandseek() => UnlockMiomes(forest_hideandseek_debugMiomes);
    /// <summary>
    /// This group holds "forest_bush", which names a different menu entry, the Forest Bush group.
    /// </summary>
    string[] forest_hideandseek_debugMiomes = {
            "forest_hideandseek",
            "forest_toaster",
            "forest_bush"
        };

    [ContextMenu("Debug Unlock Swamp Cables")]
    void DebugUnlockSwampCables() => UnlockMiomes(swamp_cables_debugMiomes);
    string[] swamp_cables_debugMiomes = {
            "swamp_watervillage",
            "swamp_canalization",
            "swamp_cables"
        };

    [ContextMenu("Debug Unlock Swamp Frog")]
    void DebugUnlockSwampFrog() => UnlockMiomes(swamp_frog_debugMiomes);
    /// <summary>
    /// Groups vary in size; this one has four entries, and UnlockMiomes handles any length.
    /// </summary>
    string[] swamp_frog_debugMiomes = {
            "swamp_puddles",
            "swamp_lilies",
            "swamp_gasoline",
            "swamp_frog"
        };

    [ContextMenu("Debug Unlock Swamp Paris")]
    void DebugUnlockSwampParis() => UnlockMiomes(swamp_paris_debugMiomes);
    string[] swamp_paris_debugMiomes = {
            "swamp_paris",
            "swamp_brambles",
            "swamp_wagon"
        };

    [ContextMenu("Debug Unlock Swamp Shortcut")]
    void DebugUnlockSwampShortcut() => UnlockMiomes(swamp_shortcut_debugMiomes);
    string[] swamp_shortcut_debugMiomes = {
            "swamp_fire",
            "swamp_pollution",
            "swamp_shortcut",
            "swamp_fuelsource"
        };

    [ContextMenu("Debug Unlock Canopy Buffer")]
    void DebugUnlockCanopyBuffer() => UnlockMiomes(canopy_buffer_debugMiomes);
    string[] canopy_buffer_debugMiomes = {
            "canopy_buffer",
            "canopy_hooks",
            "canopy_crossroad"
        };

    [ContextMenu("Debug Unlock Canopy Circus")]
    void DebugUnlockCanopyCircus() => UnlockMiomes(canopy_circus_debugMiomes);
    /// <summary>
    /// Two-entry group; the loop does not depend on a fixed count.
    /// </summary>
    string[] canopy_circus_debugMiomes = {
            "canopy_circus",
            "canopy_gameplay"
        };

    [ContextMenu("Debug Unlock Canopy Huts")]
    void DebugUnlockCanopyHuts() => UnlockMiomes(canopy_huts_debugMiomes);
    string[] canopy_huts_debugMiomes = {
            "canopy_huts",
            "canopy_elevator"
        };

    [ContextMenu("Debug Unlock Canopy Trunk")]
    void DebugUnlockCanopyTrunk() => UnlockMiomes(canopy_trunk_debugMiomes);
    string[] canopy_trunk_debugMiomes = {
            "canopy_ascent",
            "canopy_treebark",
            "canopy_trunk"
        };

    [ContextMenu("Debug Unlock Desert Beach")]
    void DebugUnlockDesertBeach() => UnlockMiomes(desert_beach_debugMiomes);
    string[] desert_beach_debugMiomes = {
            "desert_trashpile",
            "desert_plastic",
            "desert_nets"
        };

    [ContextMenu("Debug Unlock Desert Dunes")]
    void DebugUnlockDesertDunes() => UnlockMiomes(desert_dunes_debugMiomes);
    /// <summary>
    /// "desert_wagon" and "swamp_wagon" are separate strings, so each reaches CollectedCairnArea as
    /// its own area.
    /// </summary>
    string[] desert_dunes_debugMiomes = {
            "desert_wagon",
            "desert_umbrella",
            "desert_dune"
        };

    [ContextMenu("Debug Unlock Desert Fishing")]
    void DebugUnlockDesertFishing() => UnlockMiomes(desert_fishing_debugMiomes);
    string[] desert_fishing_debugMiomes = {
            "desert_fishing",
            "desert_inventor",
            "desert_elevators",
            "desert_sand"
        };

    [ContextMenu("Debug Unlock Desert Gallery")]
    void DebugUnlockDesertGallery() => UnlockMiomes(desert_gallery_debugMiomes);
    string[] desert_gallery_debugMiomes = {
            "desert_gallery",
            "desert_harbour",
            "desert_crack"
        };

    [ContextMenu("Debug Unlock Desert Road")]
    void DebugUnlockDesertRoad() => UnlockMiomes(desert_road_debugMiomes);
    string[] desert_road_debugMiomes = {
            "desert_concrete",
            "desert_manhole",
            "desert_road"
        };

    [ContextMenu("Debug Unlock Desert Salt")]
    void DebugUnlockDesertSalt() => UnlockMiomes(desert_salt_debugMiomes);
    /// <summary>
    /// Starts with the three Desert Beach strings and adds three more, so this entry alone reports
    /// all six, including "desert_beach", which the Desert Beach group itself does not contain.
    /// </summary>
    string[] desert_salt_debugMiomes = {
            "desert_trashpile",
            "desert_plastic",
            "desert_nets",
            "desert_beach",
            "desert_salt",
            "desert_passage"
        };

    [ContextMenu("Debug Unlock Abyss Cascades")]
    void DebugUnlockAbyssCascades() => UnlockMiomes(abyss_cascades_debugMiomes);
    string[] abyss_cascades_debugMiomes = {
            "abyss_cascades",
            "abyss_dolphin",
            "abyss_cavern"
        };

    [ContextMenu("Debug Unlock Abyss Tunnel")]
    void DebugUnlockAbyssTunnel() => UnlockMiomes(abyss_tunnel_debugMiomes);
    string[] abyss_tunnel_debugMiomes = {
            "abyss_tunnel",
            "abyss_access",
            "abyss_breath"
        };

    [ContextMenu("Debug Unlock Abyss Vestibule")]
    void DebugUnlockAbyssVestibule() => UnlockMiomes(abyss_vestibule_debugMiomes);
    string[] abyss_vestibule_debugMiomes = {
            "abyss_vestibule",
            "abyss_puzzle",
            "abyss_twintowers",
            "abyss_bubble"
        };

    [ContextMenu("Debug Unlock Junkyard Column")]
    void DebugUnlockJunkyardColumn() => UnlockMiomes(junkyard_column_debugMiomes);
    string[] junkyard_column_debugMiomes = {
            "junkyard_trash",
            "junkyard_column",
            "junkyard_flooded"
        };

    [ContextMenu("Debug Unlock Junkyard Summit")]
    void DebugUnlockJunkyardSummit() => UnlockMiomes(junkyard_summit_debugMiomes);
    string[] junkyard_summit_debugMiomes = {
            "junkyard_summit",
            "junkyard_downhill",
            "junkyard_merlipolis",
            "junkyard_hermitage"
        };

    [ContextMenu("Debug Unlock Junkyard Dripping")]
    void DebugUnlockJunkyardDripping() => UnlockMiomes(junkyard_dripping_debugMiomes);
    string[] junkyard_dripping_debugMiomes = {
            "junkyard_dripping",
            "junkyard_oilspill",
            "junkyard_lobby"
        };

    [ContextMenu("Debug Unlock Junkyard Lobby")]
    void DebugUnlockJunkyardLobby() => UnlockMiomes(junkyard_lobby_debugMiomes);
    /// <summary>
    /// The string "junkyard_lobby" is in the Dripping group, not in this Lobby group.
    /// </summary>
    string[] junkyard_lobby_debugMiomes = {
            "junkyard_waterfall",
            "junkyard_car",
            "junkyard_motor"
        };

    /// <summary>
    /// An empty array makes no calls; otherwise there is one call per element in array order, and a
    /// repeated string is reported again.
    /// </summary>
    void UnlockMiomes(string[] miomes) {
        foreach(var cairnSet in miomes) {
            // Reads Instance on every iteration, so a null singleton throws on the first element.
            GlobalCartographer.Instance.CollectedCairnArea(cairnSet);
        }
    }
}
