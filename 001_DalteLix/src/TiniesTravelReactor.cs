/*
 * Obsolete abstract miome object; subclasses must implement oneSelectionAvailable.
 */
using UnityEngine;

[System.Obsolete]
public abstract class TiniesTravelReactor : TiniesMiomeObject
{
    public abstract void oneSelectionAvailable();
}
