using UnityEngine;

/// <summary>
/// Base type for every settings asset; KappaBalancing keys each one by its concrete type.
/// </summary>
public abstract class DataBalancing : ScriptableObject
{
    
}
