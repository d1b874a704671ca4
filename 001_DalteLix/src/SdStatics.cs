/*
 * Central table of audio identifiers: enums for ambiance, music biome, biome phase, special
 * moments and mixer buses, plus string constants naming events, emitters and parameters. It also
 * holds one mapping from the music biome enum to TinyBiome. Other code compares these strings and
 * enum names against zone names and event paths, so an identifier only works while its text
 * matches the name it refers to. Renaming the text without renaming the target silently breaks the
 * lookup.
 */
using ab.fwp.debugor;
using FMODUnity;

using UnityEngine;
public static class SdStatics
{
    /// <summary>
    /// Member names must equal the zone names given to the ambiance handler, which matches them by
    /// exact string and converts them by declaration index. Keep none first at 0, because it is the
    /// no-match result. Add members without explicit values so that index and value stay equal.
    /// </summary>
    public enum AmbianceType
    {
        none,
        outside_trunk,
        inside_trunk,

        forest_flowers,
        forest_web_spider,
        forest_human_camp,
        forest_space_large,
        forest_space_small,
        forest_cavern,

        cavern_mushroom,
        cavern_frog,
        cavern_tiny,

        swamp_open,
        swamp_close,
        swamp_open_rain,

        neutral_roomtone,
        neutral_tunnel,

        canopy_inside,
        canopy_outside,

        junkyard,
        tempest,
        desert,
        abyss
    }
    /// <summary>
    /// Music biome identifiers. convert maps only junkyard, canopy, forest, desert, swamp and abyss
    /// to a TinyBiome; prologue, village, ruins, menu, gyms and none all become TinyBiome.none.
    /// </summary>
    public enum FMODBiome
    {
        none,
        prologue,
        desert,
        village,
        abyss,
        canopy,
        forest,
        junkyard,
        ruins,
        swamp,
        menu,
        gyms
    }

    /// <summary>
    /// Values run from intro at 0 through phase_1 at 1 up to over at 9 when cast to int. Inserting
    /// a member in the middle shifts every later value.
    /// </summary>
    public enum FMODBiomeState
    {
        intro, //0 (default)
        phase_1,
        phase_2,
        phase_3,
        phase_4,
        phase_5,
        phase_6,
        phase_7,
        phase_8,
        over
    }

    /// <summary>
    /// none is at 0, so a default-initialized field of this type means no special moment.
    /// </summary>
    public enum SpecialMoment
    {
        none,
        is_hide_and_seek,
        is_underground,
        fridge,
        is_outside,
        circus
    }

    /// <summary>
    /// NONE is at 0 as the default. The sound mixer builds its bus paths from its own literal
    /// strings rather than from this enum.
    /// </summary>
    public enum VCA
    {
        NONE,
        MASTER,
        MUSIC,
        SFX,
        SFX_INGAME
    }
    //EVENTS NAMES
    #region Event Names

    //1 - stdalone
    //
    //  overlay
    //      REVIEW  : Validate
    //      TUNING  : approuvé et méthodologie
    //
    //  stdalone
    //      IN-PROD : dev
    //      REVIEW  : Validate
    //      TUNING  : approuvé et méthodologie
    //      DONE    : version finale
    //
    //
    //  LOOPS
    //      Loop in itself
    //      Variations
    //      Intro / Outro
    //
    //  overlay OK && Stdalone KO

    public const string animatic_01 = "animatic_01";

    //env
    public const string biomes = "biomes";
    /// <summary>
    /// Code refers to the identifier, but only the string value has to match the event or emitter
    /// name. That is why values may differ in case, punctuation or wording from the identifiers
    /// around them.
    /// </summary>
    public const string biome_states = "biome_states";

    //UI
    public const string ui_dialog_chalk = "dialog-chalk";
    public const string ui_open_close = "ui_open_close";
    /// <summary>
    /// Hyphenated text under an underscored identifier; the hyphens in the string are what must
    /// match.
    /// </summary>
    public const string ui_cinematic_strips = "cinematic-strips";

    public const string ui_homescreen_open = "homescreen_open";
    public const string ui_homescreen_close = "homescreen_close";

    //gameplay
    public const string emitter_footstep = "footstep";
    public const string emitter_fly = "fly";
    public const string emitter_throwStone = "throwStone";

    // overlay > motion
    public const string swim_lp = "swim_lp";
    public const string swim_enter = "swim_enter";
    public const string swim_exit = "swim_exit";

    // overlay > chip_oni
    public const string emitter_get_dirty = "get_dirty";
    public const string emitter_wash = "wash";
    public const string emitter_throw_boomerang = "throw_boomerang";
    public const string emitter_strong = "strong";

    // overlay > chip_uka
    public const string call_whistle_short = "call_whistle_short";
    public const string applaude_one_clap = "applaude_one_clap";
    /// <summary>
    /// The identifier and the text differ here: code writes sfx_selection_switch but the name used
    /// is switch, and recruitment below likewise holds group.
    /// </summary>
    public const string sfx_selection_switch = "switch";
    public const string recruitment = "group";
    public const string leave_group = "leave_group";
    public const string stack = "stack";
    public const string unstack = "unstack";
    public const string emitter_pickaxe = "pickaxe";
    /// <summary>
    /// The text is in PascalCase unlike most values here. Lookups that compare strings are
    /// case-sensitive, so the exact case has to be kept.
    /// </summary>
    public const string emitter_pickaxe_impact = "PickaxeImpact";

    // overlay > general 
    public const string emitter_grappleShot = "grappleShot";
    public const string emitter_grappleHit = "grappleHit";
    public const string emitter_grappleString = "grappleString";

    /// <summary>
    /// A parameter name rather than an event name, grouped with the grapple events.
    /// </summary>
    public const string param_grapple_swing_speed = "GrappleSwingSpeed";


    // overlay > chip_mani

    public const string umbrella_open = "umbrella_open";
    public const string umbrella_close = "umbrella_close";
    public const string umbrella_whoosh = "umbrella_whoosh";
    public const string emitter_eating = "eating";

    //overlay > oists
    public const string emitter_oister_bumper = "bump";
    /// <summary>
    /// These oister values also use PascalCase text, while their identifiers are snake_case.
    /// </summary>
    public const string emitter_oister_door_open = "DoorOpen";
    public const string emitter_oister_door_close = "DoorClose";
    public const string emitter_oister_airflow_enter = "AirFlowEnter";
    public const string emitter_oister_airflow_active = "AirFlowActive";
    public const string emitter_oister_zipline = "Zipline";

    //Overlays "easy_win"
    public const string hatch_bark_opening = "hatch_bark_opening";
    public const string harvest_seed = "harvest_seed";
    public const string artefact_unlock = "artefact_unlock";
    public const string pickup_treasure = "pickup_treasure";
    /// <summary>
    /// Short generic words like this also occur inside longer names.
    /// TinyFmodStatics.getEmitterByEventName matches by substring of the event path and returns the
    /// first emitter it finds, so such a name can pick any emitter whose path contains it.
    /// </summary>
    public const string global_pickup = "pickup";
    public const string diggable_destruction = "diggable_destruction";
    public const string open_hatch_ladder = "open_hatch_ladder";
    public const string object_falling = "object_falling";
    public const string object_falling_impact = "object_falling_impact";
    public const string thunder = "thunder";
    public const string emitter_in = "emitter_in";
    public const string emitter_out = "emitter_out";

    public const string movement_short = "movement_short";
    public const string movement_medium = "movement_medium";
    public const string movement_long = "movement_long";
    public const string popout = "popout";


    //VILLAGE
    /* DIALOGS */
    public const string merlie_unlock = "merlie_unlock";

    /* FEEDBACKS */
    public const string new_skill_unlock = "new_skill_unlock";
    public const string skill_upgrade = "skill_upgrade";
    public const string lose = "lose";
    public const string new_ingredient = "new_ingredient";
    public const string new_outpost = "new_outpost";
    public const string respawn = "respawn";
    public const string cairn = "cairn";

    /* DECO */
    public const string panorama_discovery = "panorama_discovery";

    /* STINGERS */
    public const string jingles_villageFeature = "jingles/village_feature";

    /// <summary>
    /// Capitalized plain words, unlike the lowercase event names around them.
    /// </summary>
    public const string label_yes = "Yes";
    public const string label_no = "No";

    /* TEMPORARY */
    //temporaire : achat vetements
    public const string overlay_ui_select = "ui_select";
    public const string overlay_ui_browse = "ui_browse";
    //OVERLAYS VILLAGE

    /* CORDE A NOEUDS */
    public const string activity_success = "activity_success";
    public const string activity_fail = "activity_fail";

    public const string heart_success = "heart_success";
    public const string heart_fail = "heart_fail";

    /* DRESSING */
    public const string overlay_vestiaire_browse = "vestiaire-browse";
    public const string overlay_vestiaire_select = "vestiaire-select";
    public const string overlay_vestiaire_valid = "vestiaire-valid";

    /* CONSTRUCTION */
    public const string overlay_construction_browse = "construction_browse";

    /* RAILS */
    public const string biome_change_by_foot = "biome_change_by_foot";



    /* JEU DE PIE */
    public const string village_minigame_opening = "village_minigame_opening";
    public const string village_minigame_end = "village_minigame_end";

    /* JAUGE */
    public const string happiness_progress = "happiness_progress";

    /* REWARDS*/
    public const string village_jauge_up = "village_jauge_up";
    public const string village_microreward = "village_microreward";
    public const string village_mediumreward = "village_mediumreward";
    public const string village_feature = "village_feature";

    public const string map_reveal = "map_reveal";
    public const string view = "view";

    // ENVIRONMENTAL
    public const string global_ambiant_type = "AmbienceType";
    /// <summary>
    /// Names of global environment parameters. Their text is PascalCase and differs from the
    /// identifiers, for example global_village_state holds GameState.
    /// </summary>
    public const string global_village_state = "GameState";
    public const string global_daynight = "DayNightCycle";



    // PARAMETERS
    public const string fmod_param_mute_music = "mute_music";
    public const string fmod_param_mute_ambience = "mute_ambience";

    public const string fmod_param_ingame_pause = "ingame_pause";
    public const string fmod_param_giga_presence = "giga_presence";
    public const string fmod_param_is_underground = "is_underground";

    public const string fmod_param_is_sliding = "is_sliding";
    public const string fmod_param_is_tiny_moving = "is_tiny_moving";
    public const string fmod_param_umbrella = "umbrella";
    /// <summary>
    /// The text differs from the identifier: the parameter is named diver, and the next one
    /// grappler, not is_diving or is_grappling.
    /// </summary>
    public const string fmod_param_is_diving = "diver";
    public const string fmod_param_is_grappling = "grappler";
    public const string fmod_param_redcar = "redcar";
    public const string fmod_param_fridge = "fridge";
    public const string fmod_param_circus = "circus";

    /// <summary>
    /// Returns the TinyBiome of the same name for six biomes and TinyBiome.none for every other
    /// value. For example, FMODBiome.village falls to default and gives none. A music biome only
    /// maps to a TinyBiome once it has its own case here.
    /// </summary>
    public static TinyBiome convert(FMODBiome biome)
    {
        TinyBiome retour = TinyBiome.none;
        switch (biome)
        {
            case FMODBiome.junkyard:
                retour = TinyBiome.junkyard;
                break;
            case FMODBiome.canopy:
                retour = TinyBiome.canopy;
                break;
            case FMODBiome.forest:
                retour = TinyBiome.forest;
                break;

            case FMODBiome.desert:
                retour = TinyBiome.desert;
                break;
            case FMODBiome.swamp:
                retour = TinyBiome.swamp;
                break;
            case FMODBiome.abyss:
                retour = TinyBiome.abyss;
                break;
            default:
                retour = TinyBiome.none;
                break;
        }
        return retour;
    }
    #endregion
}
