/*
 * Overrides GetEvent of the Playmaker event base to return the fixed name Talk.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutSendFSMTalk : TicoutSendPlaymakerEventBase {

    public override string GetEvent() {
        return "Talk";
    }
}
