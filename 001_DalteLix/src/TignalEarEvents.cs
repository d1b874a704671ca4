/*
 * Forwards the event name of a TignalSendEvent notification to a PlayMaker FSM; any other
 * notification just completes.
 */
using System;
using HutongGames.PlayMaker;

public class TignalEarEvents : TignalEar
{
    public PlayMakerFSM fsm;

    protected override void Execute(Action onDone)
    {
        if (tignal is TignalSendEvent sendEvent) {
            fsm.SendEvent(sendEvent.eventName);
        }
        onDone?.Invoke();
    }
}
