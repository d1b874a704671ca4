/*
 * A findable trigger area that also subscribes itself on materialize.
 */
using fwp.industries.facebook;
using UnityEngine;

public class OisterTriggerable : OisterTriggerAreaFindable
{
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }
}
