/*
 * Overrides the base hook entirely: starting an interaction only raises onAttached with this
 * point, true and the brain.
 */
using UnityEngine;
using System;

public class OisterSubAttachement : OisterAttachmentPoint
{
    public Action<OisterSubAttachement, bool,BrainBase> onAttached;
    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        onAttached?.Invoke(this, true, brain);
    }
}
