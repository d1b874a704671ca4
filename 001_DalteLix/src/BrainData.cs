/*
 * Serializable tables that pick a value for each brain by matching the brain's runtime type name,
 * and fall back to a default when nothing matches.
 */
using UnityEngine;

[System.Serializable]
public struct BrainFloatTable
{
    public float defaultValue;
    public BrainFloat[] values;
    public float GetValueFor(BrainBase brain)
    {
        foreach (var brainValue in values)
        {
            // Compares the short type name without its namespace, and the first matching entry
            // wins, so any later duplicates are ignored.
            if (brain.GetType().Name == brainValue.brainType)
            {
                return brainValue.value;
            }
        }

        return defaultValue;
    }
}

[System.Serializable]
public struct BrainVector2Table
{
    public Vector2 defaultValue;
    public BrainVector2[] values;
    public Vector2 GetValueFor(BrainBase brain)
    {
        foreach (var brainValue in values)
        {
            if (brain.GetType().Name == brainValue.brainType)
            {
                return brainValue.value;
            }
        }

        return defaultValue;
    }
}
