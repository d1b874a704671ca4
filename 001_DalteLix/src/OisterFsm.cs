/*
 * Passes an interaction on to a PlayMaker FSM by sending it the configured event, turning its
 * GameObject on first if it is inactive.
 */
using UnityEngine;

public class OisterFsm : OisterTouchable
{
    public PlayMakerFSM fsm;
    public string eventTrigger = "Launch";

    public override void StartInteraction(BrainBase brain, string action)
    {
        if (fsm == null)
        {
            Debug.LogError("no fsm given ?");
            return;
        }

        if (fsm.gameObject.activeSelf == false)
        {
            fsm.gameObject.SetActive(true);
        }

        fsm.SendEvent(eventTrigger);
    }
}
