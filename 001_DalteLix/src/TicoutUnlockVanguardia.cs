/*
 * Ticout that adds a vanguardia signature to the Encyclopedia without first checking whether it is
 * already there.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutUnlockVanguardia : Ticout
{
    public SignatureVanguardia vangSignature;

    public override void Execute(Action onDone)
    {
        var id = vangSignature.Identity;
        Encyclopedia.Instance.AddItem(vangSignature);

        onDone?.Invoke();
    }
}
