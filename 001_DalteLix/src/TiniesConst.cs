/*
 * Compile-time constants shared by the game: an ordering value for scriptable objects, editor menu
 * path prefixes, FSM names and one key string.
 */
using UnityEngine;

/// <summary>
/// Contains public constants used throughout the game.
/// </summary>
public static class TiniesConst
{




#region Main constants -------------------------------


#endregion ---------------------------
#region Overlay constants -------------------------------
#endregion ---------------------------
#region Storage constants -------------------------------
#endregion ---------------------------

#region Order scriptable object ------------------
    /// <summary>
    /// Being a const, this is baked into every compiled use, so code in other assemblies picks up a
    /// change only when it is recompiled.
    /// </summary>
    public const int LanravexScriptableOrder =1;


#region Editor menupath ------------------
    /// <summary>
    /// Every path below is built from this root, so renaming it moves every menu entry. Each path
    /// ends with a slash so an item name can be appended, e.g. menupath_sanity + "X" gives
    /// "Lanravex/Sanity/X".
    /// </summary>
    public const string menupath_lanravex =       "Lanravex/";
    /// <summary>
    /// A const built by concatenation is folded into one literal at compile time, so each of these
    /// can be passed where C# demands a constant, such as an attribute argument.
    /// </summary>
    public const string menupath_sanity =        menupath_lanravex+"Sanity/";
    public const string menupath_dumps =         menupath_lanravex+"Dumps/";
    public const string menupath_editors =       menupath_lanravex+"Editor/";
    public const string menupath_logs =          menupath_lanravex+"Logs/";
    public const string menupath_overlays =      menupath_lanravex+"Overlays/";
    public const string menupath_ui =            menupath_lanravex+"UI/";
    public const string menupath_benchmark =     menupath_lanravex+"Benchmark/";
    public const string menupath_dialogs =       menupath_lanravex+"Dialogs/";
    public const string menupath_collections =   menupath_lanravex+"Collections/";
    public const string menupath_unlocks =       menupath_lanravex+"Unlocks/";
    public const string menupath_signatures =    menupath_lanravex+"Signatures/";
    public const string menupath_systems =       menupath_lanravex+"Systems/";
    public const string menupath_inputs =        menupath_lanravex+"Inputs/";
    public const string menupath_checks =        menupath_lanravex+"Checks/";
    public const string menupath_routines =      menupath_lanravex+"Routines/";

    /// <summary>
    /// Same root and trailing slash as the group above; only its position in the file sets it
    /// apart.
    /// </summary>
    public const string menupath_presets =       menupath_lanravex+"Presets/";
    public const string menupath_liflets =       menupath_lanravex+"Liflets/";
#endregion ---------------------------

#region FSM Constants ------------------
    /// <summary>
    /// Plain string names: renaming one here does not rename the matching text wherever else it is
    /// used.
    /// </summary>
    public const string fsm_launch = "Launch";
    public const string fsm_param_director = "director";


#endregion ---------------------------
#endregion ---------------------------

    /// <summary>
    /// Sits after the two closing region markers, outside the Order scriptable object region that
    /// also wraps the editor path and FSM regions.
    /// </summary>
    public const string _string_unlocks =   "user.unlocks";

}
