/*
 * Overrides GetEvent of TicoutSendPlaymakerEventBase to return the fixed event name Launch.
 */
using System;
using DalteLix.Tico;

[Serializable]
public class TicoutMakerSendLaunch : TicoutSendPlaymakerEventBase 
{
    public override string GetEvent() {
        return "Launch";
    }
}
