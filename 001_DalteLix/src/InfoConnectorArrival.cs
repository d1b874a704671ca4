/*
 * Adds an arrival uid to a connector, naming the spawn point inside the destination miome, with
 * matching, validation and a preset village connector.
 */
using UnityEngine;


[System.Serializable]
public class InfoConnectorArrival : InfoConnector
{
    [Tooltip("l'uid d'un arrival calé dans un miome")]
    public string arrival;

    public bool IsDestinationPower => arrival.Contains("power");

    public bool MatchConnector(InfoConnectorArrival other)
        => MatchArrival(other.arrival);

    public bool MatchArrival(string arr)
        => arrival == arr;

    public InfoConnectorArrival() {}

    /// <summary>
    /// Each read builds a new connector to "village_common" with no arrival set.
    /// </summary>
    public static InfoConnectorArrival ToVillage 
        => new InfoConnectorArrival().setupMiomeSignature("village_common") as InfoConnectorArrival;

    public InfoConnectorArrival setup(string miome, string arr_uid)
    {
        setupMiomeSignature(miome);
        arrival = arr_uid;

        return this;
    }

    public bool hasSpecificDestination() {
        // Unlike isValid, this reads arrival.Length directly.
        return arrival.Length > 0;
    }

    /// <summary>
    /// Both an arrival uid and a destination must be non-empty; each missing one is logged.
    /// </summary>
    public virtual bool isValid()
    {
        if(string.IsNullOrEmpty(arrival)) {
            Debug.LogWarning("> empty uid arrival");
            return false;
        }

        if(!hasTarget()){
            Debug.LogWarning("> empty destination");
            return false;
        }

        return true;
    }

    public override string stringify()
    {
        return $"{base.stringify()} arrival:{arrival}";
    }
}
