/*
 * Keeps an actor dematerialized while any registered diggable obstructor reports that it is
 * obstructing. Obstructors are registered once each; removing one rechecks the rest and
 * materializes or dematerializes the actor to match.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class OisterObstructable : OisterActor<BrainBase>
{
    List<OisterDiggable> obstructors = new List<OisterDiggable>();
    /// <summary>
    /// Any obstructing obstructor prevents materialization, whatever the base rule says.
    /// </summary>
    protected override bool mustBeMaterialized()
    {
        if(isObstructed())
        {
            return false;
        }
        return base.mustBeMaterialized();
    }

    /// <summary>
    /// Registering does not change the materialized state by itself; only unsetObstructor applies
    /// it.
    /// </summary>
    public void setObstructor(OisterDiggable ob)
    {
        if(obstructors.Contains(ob))
        {
            return;
        }
        obstructors.Add(ob);
    }

    public void unsetObstructor(OisterDiggable ob)
    {
        obstructors.Remove(ob);
        // If another obstructor still blocks, the actor is dematerialized; otherwise it is
        // materialized.
        setObstructed(isObstructed());
    }

    private void setObstructed(bool obs)
    {
        if(obs)
        {
            dematerialize();
            return;
        }

        materialize();
    }

    private bool isObstructed()
    {
        foreach(var ob in obstructors)
        {
            if(ob.IsObstructing)
            {
                return true;
            }
        }

        return false;
    }

    public override string stringify()
    {
        return base.stringify()
        + stringifyFormatStatus(isObstructed(), "obstructed", null);
    }
}
