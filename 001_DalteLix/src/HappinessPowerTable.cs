/*
 * Asset mapping each HappinessPower step to a tunable happiness amount. With the defaults, each
 * step doubles the one below it from low upward, and veryLow is just under half of low.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/VillageCare/new HappinessPowerTable", order = 1)]
public class HappinessPowerTable : ScriptableObject
{
    public float veryLow_value = 0.6f;
    public float low_value = 1.25f;
    public float medium_value = 2.5f;
    public float high_value = 5f;
    public float veryHigh_value = 10f;

    public float GetHappinessValue(HappinessPower happinessPower)
    {
        // Any HappinessPower value not handled by the switch returns 0.
        float value = 0;

        switch (happinessPower)
        {
            case HappinessPower.veryLow:
                value = veryLow_value;
                break;

            case HappinessPower.low:
                value = low_value;
                break;

            case HappinessPower.medium:
                value = medium_value;
                break;

            case HappinessPower.high:
                value = high_value;
                break;

            case HappinessPower.veryHigh:
                value = veryHigh_value;
                break;
        }

        return value;
    }
}
