/*
 * Materializes or dematerializes the portable matching the signature, as the materialize flag
 * chooses, then finishes in the same frame. When FactoryPortable finds no instance, only a warning
 * is logged and the action still finishes.
 */
using Cysharp.Threading.Tasks;

using HutongGames.PlayMaker;

using DalteLix.Phyla;

using UnityEngine;

public class MakerPortablePresence : FsmStateAction
{
    public SignaturePortable portable;

    public bool materialize;

    public override void OnEnter()
    {
        base.OnEnter();

        BrainPortable pInstance = FactoryPortable.get().browse(portable.IdentitySub, false);
        if (pInstance == null)
        {
            Debug.LogWarning(" ! no portable of type : " + this.portable + " skipping : materialization");
        }
        else
        {
            if (!materialize)
            {
                pInstance.dematerialize();
            }
            else
            {
                pInstance.materialize();
            }
        }

        Finish();
    }
}
