using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of the settings assets, looked up by concrete type.
/// </summary>
public class KappaBalancing : KappaInfoProvider
{
    [SerializeField] private List<DataBalancing> data;
    [SerializeField] private List<DataBalancing> additionalData;

    private Dictionary<System.Type, DataBalancing> organizedData;

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each concrete type may appear only once across
    /// both lists.
    /// </summary>
    public override void EarlyInit()
    {
        base.EarlyInit();
        organizedData = new Dictionary<System.Type, DataBalancing>(data.Count);
        foreach (DataBalancing datum in data)
        {
            // Keyed by the runtime type, so a subclass is found only by its own type and never by
            // a base type.
            organizedData.Add(datum.GetType(), datum);
        }
        foreach (DataBalancing datum in additionalData)
        {
            organizedData.Add(datum.GetType(), datum);
        }
    }

    /// <summary>
    /// Gets the stored chunk of data of type T
    /// </summary>
    /// <typeparam name="T">Type to search for</typeparam>
    /// <returns>Default value if not found</returns>
    public T GetChunkOfData<T>() where T : DataBalancing
    {
        if (organizedData.TryGetValue(typeof(T), out DataBalancing result))
        {
            return (T)result;
        }
        // Returns null when missing; callers must check for it.
        return default;
    }
}
