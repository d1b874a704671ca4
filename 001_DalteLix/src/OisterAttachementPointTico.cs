/*
 * Hooks the swinging brain as its base does, then runs each configured ticout once the interaction
 * starts.
 */
using UnityEngine;
using DalteLix.Tico;

public class OisterAttachementPointTico : OisterAttachmentPoint
{
    [SerializeReference, SubclassSelector]
    public Ticout[] ticouts;
    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        base.StartInteraction(brain, actionUid);
        TicoUtility.ExecuteAll(ticouts);
    }
}
