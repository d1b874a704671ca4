/*
 * Asset holding one happiness threshold per level. The level count is one more than the number of
 * thresholds, so the last level has no entry, and asking GetMaxHappinessByLevel for it throws an
 * index error.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/VillageCare/new HappinessLevelThresholds", order = 1)]
public class HappinessLevelThresholds : ScriptableObject
{
    [Tooltip("Liste des points de bonheur, par niveau, à atteindre pour passer au suivant")]
    [SerializeField]
    private float[] levelThresholds;

    public float GetMaxHappinessByLevel(int happinessLevel)
    {
        return levelThresholds[happinessLevel];
    }

    public int GetHappinessLevelQuantity()
    {
        return levelThresholds.Length + 1;
    }
}
