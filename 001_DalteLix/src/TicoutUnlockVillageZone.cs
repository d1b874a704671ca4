/*
 * Obsolete Ticout that only logs an error and completes.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable, Obsolete]
public class TicoutUnlockVillageZone : Ticout
{
    public override void Execute(Action onDone)
    {
        Debug.LogError("deprec : don't use");
        onDone?.Invoke();
    }
}
