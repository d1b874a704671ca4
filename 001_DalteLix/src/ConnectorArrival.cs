/*
 * Picks an arrival connector from every ConnectorArrivalBase in loaded scenes, inactive ones
 * included. A non-empty name suffix returns the first connector of any subclass whose name ends
 * with it. Otherwise the first ConnectorArrival flagged fallback is returned, and a warning is
 * logged with null when nothing matches.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class ConnectorArrival : ConnectorArrivalBase
{
    /// <summary>
    /// return le normal
    /// </summary>
    /// <param name="filterEndName"></param>
    /// <returns></returns>
    public static ConnectorArrivalBase fetchActiveConnector(string filterEndName = null)
    {
        // FindObjectsSortMode.None gives no fixed order, so when several connectors match, which
        // one is returned is not fixed.
        ConnectorArrivalBase[] spawns = GameObject.FindObjectsByType<ConnectorArrivalBase>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        if(spawns.Length == 0)
        {
            return null;
        }
        if (filterEndName != null && filterEndName.Length > 0)
        {
            for (int i = 0; i < spawns.Length; i++)
            {
                if (filterEndName != null && spawns[i].name.EndsWith(filterEndName))
                {
                    return spawns[i];
                }
            }
        }

        for (int i = 0; i < spawns.Length; i++)
        {
            ConnectorArrival s = spawns[i] as ConnectorArrival;
            if (s == null) continue;

            if (s.fallback) return s;
        }

        Debug.LogWarning("CONNECTOR]]]   <color=red>could not solve active spawner</color>");
        return null;
    }
}
