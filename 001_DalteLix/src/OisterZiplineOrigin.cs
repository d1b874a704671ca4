/*
 * Starting an interaction switches the brain's controller into zipline riding, but only when a
 * zipline exists among this object's parents.
 */
using UnityEngine;

public class OisterZiplineOrigin : OisterTouchable
{
    OisterZipline zipline { get { return GetComponentInParent<OisterZipline>(); } }
    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        if (zipline == null) return;
        
        var control = brain.GetCapacityOfType<KappaController>();

        control.SetState<MastaOnZipline>();
    }
}
