/*
 * Maps a MovementPace to a motion factor: Walk gives 0.5, Sneak 0.2, and every other value 1.0.
 */
using UnityEngine;

public static class MovementPaceExtensions
{
    public static float ToMotion(this MovementPace pace)
    {
        switch (pace)
        {
            default:
                return 1.0f;
            case MovementPace.Walk:
                return 0.5f;
            case MovementPace.Sneak:
                return 0.2f;
        }
    }
}
