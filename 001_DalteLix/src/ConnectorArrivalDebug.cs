/*
 * Arrival connector matched by name suffix only; the fallback pass skips it.
 */
using UnityEngine;

public class ConnectorArrivalDebug : ConnectorArrivalBase
{
}
