/// <summary>
/// A value for the brains whose short type name is brainType (see BrainFloatTable).
/// </summary>
[System.Serializable]
public struct BrainFloat
{
    public string brainType;
    public float value;
}
