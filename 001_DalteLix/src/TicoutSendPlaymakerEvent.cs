/*
 * Returns the inspector-set eventName, so the base can use any event name chosen per instance.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutSendPlaymakerEvent : TicoutSendPlaymakerEventBase {

    public string eventName;
    public override string GetEvent() {
        return eventName;
    }
}
