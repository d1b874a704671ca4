/*
 * Find action that searches with the brain's zipline finder; attach() casts the current findable
 * with as and passes it to the OisterZipline overload.
 */
using UnityEngine;

public class KappaToUseZipline : KappaToFind
{
    public bool hasFoundZipline()
    {
        return HasFoundSomething();
    }

    public void attach()
    {
        attach(findable as OisterZipline);
    }

    public void attach(OisterZipline zip)
    {
    }

    public void detach()
    {
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);
    }

    protected override KappaFinder GetFinder()
    {
        return brain.GetCapacityOfType<KappaZiplineFinder>();
    }
}
