/*
 * A diggable that first executes every configured ticout and then performs the normal destruction;
 * its sanity check records a null-state entry for each ticout.
 */
using UnityEngine;
using DalteLix.Tico;

public class OisterDiggableCustomizable : OisterDiggable
{
    //off line tico toolbox
    [SerializeReference,SubclassSelector]
    public Ticout[] ticouts;

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        if(ticouts.Length > 0)
        {
            foreach (var tico in ticouts)
            {
                tico.Execute();
            }
        }

        base.StartInteraction(brain, actionUid);
    }

    protected override void evalSanityCheck()
    {
        base.evalSanityCheck();
        foreach (var tico in ticouts)
        {
            // Adds one entry per element, so every null slot is reported.
            sanityAppendState("null ticout", (tico != null));
        }
    }
}
