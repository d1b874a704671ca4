/*
 * Holds the FSM state until the portable found for the signature reports IsInPlace, checking every
 * frame. If no instance exists at entry, it logs and finishes at once instead of waiting.
 */
using HutongGames.PlayMaker;

using UnityEngine;

public class MakerPortableIsDeposited : FsmStateAction
{
    public SignaturePortable portable;

    BrainPortable pInstance;

    public override void OnEnter()
    {
        base.OnEnter();

        pInstance = FactoryPortable.get().browse(portable.IdentitySub, false);
        if (pInstance == null)
        {
            Debug.LogWarning(" ! no portable of type : " + this.portable + " skipping wait for deposit");
            Finish();
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        // The null check keeps a missing instance from being read if OnUpdate still runs after the
        // early finish.
        if (pInstance != null && pInstance.IsInPlace)
        {
            Finish();
        }
    }
}
