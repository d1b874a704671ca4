/*
 * Obsolete ticond action that logs a deprecation error on Awake and builds no condition, returning
 * null.
 */
using System;
using fwp.localizator;
using UnityEngine;
using UnityEngine.Serialization;

[Obsolete]
public class TicondMakerVillageZoneUnlock : FsmStateTicondAction {
    public override void Awake() {
        base.Awake();
        Debug.LogError("deprecated : don't use");
    }

    protected override DalteLix.Tico.Ticond CreateTicond() {
        return null;
    }
}
