/*
 * Overrides GetEvent of the Playmaker event base to return the fixed name Next.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutSendFSMNext : TicoutSendPlaymakerEventBase {

    public override string GetEvent() {
        return "Next";
    }
}
