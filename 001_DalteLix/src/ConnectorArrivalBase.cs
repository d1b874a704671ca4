using UnityEngine;

/// <summary>
/// idem que le ConnectorDeparture sauf que c'est l'arrival
/// </summary>
public abstract class ConnectorArrivalBase : TiniesObjectUpdate
{
    /// <summary>
    /// Read only by ConnectorArrival.fetchActiveConnector, and only on ConnectorArrival instances.
    /// </summary>
    [Header("local")]
    [Tooltip("this spawner will be use if everything fails")]
    public bool fallback;
}
