/*
 * Ticout that logs the OisterVanguardia it acts on, activates it, then completes.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutVanguardiaActivator : Ticout
{
    public OisterVanguardia avp;

    public override void Execute(Action onDone)
    {
        Debug.Log("ticout.vanga.activate : " + avp.stringify(), avp);
        avp.SetActivate();
        onDone?.Invoke();
    }
}
