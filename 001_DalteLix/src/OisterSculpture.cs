/*
 * A buildable sculpture that registers with TinyFacebook on materialize, goes back to the
 * sculpture factory when dematerialized, and is reported to it when destroyed.
 */
using UnityEngine;
using fwp.industries;

public class OisterSculpture : OisterBuildable
{
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub<OisterSculpture>(this);
    }
    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        FactoriesMgr.getFactory<FactorySculpture>()
            .recycle(this);
    }
    protected override void onDestroy()
    {
        base.onDestroy();
        FactoriesMgr.getFactory<FactorySculpture>()
            .destroy(this);
    }

}
