/*
 * Find action that searches with the brain's triggerables finder.
 */
using UnityEngine;

public class KappaToTrigger : KappaToFind
{
    protected override KappaFinder GetFinder()
    {
        return brain.GetConcreteCapacityOfType<KappaTriggerablesFinder>();
    }
}
