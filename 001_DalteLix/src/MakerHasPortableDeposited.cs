/*
 * Branches the FSM on whether the portable matching the signature is in place, then finishes. It
 * looks the instance up through FactoryPortable and sends eventOk when IsInPlace is true, eventNok
 * otherwise. If no instance is found it logs and finishes without sending either event.
 */
using HutongGames.PlayMaker;

using UnityEngine;

public class MakerHasPortableDeposited : FsmStateAction
{
    public SignaturePortable portable;

    BrainPortable pInstance;

    public FsmEvent eventOk;
    public FsmEvent eventNok;

    public override void OnEnter()
    {
        base.OnEnter();

        pInstance = FactoryPortable.get().browse(portable.IdentitySub, false);
        if (pInstance == null)
        {
            Debug.LogWarning(" ! no portable of type : " + this.portable + " skipping wait for deposit");
            Finish();
            return;
        }

        if (pInstance.IsInPlace)
        {
            Fsm.Event(this.eventOk);
        }
        else
        {
            Fsm.Event(this.eventNok);
        }

        Finish();
    }
}
