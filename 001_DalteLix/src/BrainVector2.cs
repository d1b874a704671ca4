using UnityEngine;

/// <summary>
/// A value for the brains whose short type name is brainType (see BrainVector2Table).
/// </summary>
[System.Serializable]
public struct BrainVector2
{
    public string brainType;
    public Vector2 value;
}
