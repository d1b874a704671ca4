/*
 * Obsolete condition that logs an error on every check and is never met.
 */
using UnityEngine;
using System;
using DalteLix.Tico;

[Obsolete]
[System.Serializable]
public class TicondVillageZoneUnlock : Ticond {
    protected sealed override bool Satisfied()
    {
        Debug.LogError("deprec: don't use");
        return false;
    }
}
