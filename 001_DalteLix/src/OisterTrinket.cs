/*
 * Discoverable built by the trinket factory. Its factory type and candidate name come from its
 * signature. It registers itself before the base materialize runs. When it dematerializes, an
 * instance that did not preexist and has a factory type is recycled.
 */
using fwp.industries;
using fwp.industries.facebook;
using System;
using UnityEngine;

public class OisterTrinket : OisterDiscoverable, iTiniesFactoryObject
{
    public Type factoGetType()
    {
        // A null signature gives no factory type, which prevents recycling.
        if (signature == null)
            return null;
        return signature?.getFactoryType();
    }

    public string GetCandidateName()
    {
        if (signature != null)
            return signature.IdentitySub;
        return string.Empty;
    }

    protected override void reactMaterialize()
    {
        TinyFacebook.sub(this);
        base.reactMaterialize();
    }
    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        var factoType = factoGetType();

        // Instances that preexisted in the scene are never handed back to FactoryTrinket.
        if (!Preexist && factoType != null)
        {
            FactoriesMgr.getFactory<FactoryTrinket>().recycle(this);
        }
    }
}
