/*
 * Holds the names that movement and interaction code passes to the character's appearance, so
 * callers use one constant instead of repeating a literal. The prefixes give the kind: BOOL_,
 * INT_, FLOAT_ and TRIG_ name parameters of that type, LAYER_ names a layer and STATE_ names a
 * state. Only the string values link these names to the animation setup, so changing a value here
 * breaks the match unless the name it refers to changes too.
 */
using UnityEngine;

public class AnimationParams
{

    // States.
    public const string BOOL_MOVING = "moving";
    public const string BOOL_SLIDING = "sliding";
    /// <summary>
    /// KappaToMove also writes 0 here while motion is zero, and picks 1 or 2 by comparing the
    /// speed-scaled motion with its 0.6 run threshold.
    /// </summary>
    public const string INT_WALKING = "walking"; // (1 => normal; 2 => sprint)
    public const string TRIG_PASSTHROUGH = "passThrought";

    public const string BOOL_FLYING    = "flying";
    public const string BOOL_GLIDING = "gliding";
    public const string BOOL_ROCKETING = "rocketing";
    public const string TRIG_JUMP      = "jump";
    public const string TRIG_DASH      = "dash";

    public const string BOOL_FLOATING = "floating";

    // World interactions.
    public const string BOOL_APPLAUDING = "applauding";

    public const string BOOL_SWIMMING = "swimming";
    public const string TRIG_SWIMMINGDASH = "swimmingDash";

    public const string BOOL_LADDERING = "laddering";
    public const string FLOAT_LADDERING_SPEED = "ladderingSpeed";

    public const string TRIG_PICKUP = "pickUp";
    public const string TRIG_OVERRIDE_PICKUP = "override_pickUp";

    // Looking.
    public const string LAYER_LOOKING = "Overrides";
    public const string BOOL_OVERRIDE_LOOKING = "override_looking";
    /// <summary>
    /// Each STATE_OVERRIDE_ constant names a state in the shared override layer, and the
    /// BOOL_OVERRIDE_ parameter beside it is the switch for that state; looking, aiming and
    /// umbrella each have one of both.
    /// </summary>
    public const string STATE_OVERRIDE_LOOKING = "TINY_Override_Looking";

    // Pickaxe.
    public const string TRIG_PICKAXE = "pickaxe";

    // Aiming.
    public const string LAYER_AIMING = "Overrides";
    public const string BOOL_OVERRIDE_AIMING = "override_aiming";
    public const string STATE_OVERRIDE_AIMING = "TINY_Override_Aiming";
    public const string TRIG_GRAPPLER_SHOOT = "grapplerShoot";
    
    public const string BOOL_GRAPPLING = "grappling";
    public const string BOOL_GRAPPLING_PASSENGERING = "grappling_passengering";

    // Umbrella.
    public const string BOOL_UMBRELLING = "umbrelling";
    /// <summary>
    /// The looking, aiming and umbrella layer constants all hold "Overrides", so all three name the
    /// same layer.
    /// </summary>
    public const string LAYER_UMBRELLING = "Overrides";
    public const string STATE_OVERRIDE_UMBRELLING = "TINY_Override_Umbrelling";
    public const string BOOL_OVERRIDE_UMBRELLING = "override_umbrelling";
    public const string STATE_OVERRIDE_UMBRELLING_WINDTOOSTRONG = "TINY_Override_UmbrellingWindTooStrong";
    public const string BOOL_OVERRIDE_UMBRELLING_WINDTOOSTRONG = "override_umbrellingWindTooStrong";

    // Talking.
    public const string BOOL_TALKING = "talking";
    public const string BOOL_OVERRIDE_TALKING = "override_talking";

    // Resurrections.
    public const string TRIG_DEATH = "death";
    public const string TRIG_RESURRECT = "resurrect";
    public const string BOOL_RESURRECTING_OTHERS = "resurrecting";
    public const string TRIG_CALL = "call";
    public const string TRIG_OVERRIDE_CALL = "override_call";
    public const string TRIG_CALLED = "called";

    // Stacking.
    public const string BOOL_STACKING = "stacking";
    public const string INT_STACKING_LVL = "stackingLevel";

    // Specials
    public const string BOOL_PREROCKETING = "prerocketing";
}
