/*
 * Base step that sends a PlayMaker event to the assigned fsm and then completes. Each subclass
 * names the event through GetEvent. pmSendEvent is a static helper that can also be called on its
 * own.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine;

public abstract class TicoutSendPlaymakerEventBase : Ticout
{
    public PlayMakerFSM fsm;
    
    public abstract string GetEvent();

    public override void Execute(System.Action onDone)
    {
        if (fsm == null)
        {
            onDone?.Invoke();
            return;
        }
        
        string evt = GetEvent();
        pmSendEvent(fsm, evt, true);
        onDone?.Invoke();
    }

    public static void pmSendEvent(PlayMakerFSM fsm, string eventName, bool forceGameObjectActivation = false)
    {
        if (fsm == null) {
            return;
        }

        // Execute always passes true, so an inactive fsm object is switched on before the event is
        // sent. An empty event name still activates the object but sends nothing.
        if (forceGameObjectActivation) {
            if (!fsm.gameObject.activeSelf) {
                fsm.gameObject.SetActive(true);
            }
        }

        if (!string.IsNullOrEmpty(eventName)) {
            fsm.SendEvent(eventName);
        }
    }
}
