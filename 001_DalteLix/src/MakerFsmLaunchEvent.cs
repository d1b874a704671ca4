/*
 * Sends a named event to another PlayMaker FSM, then finishes in the same frame. The target is the
 * assigned reference or, failing that, the result of a scene search by name. Each missing input
 * logs and finishes without sending. An inactive target is either skipped or activated first, as
 * ignoreIfDeactivated decides.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class MakerFsmLaunchEvent : FsmStateAction
{
    public PlayMakerFSM fsm;
    public string fsmGameObjectName;

    public string eventName;

    public bool ignoreIfDeactivated;

    public override void OnEnter()
    {
        base.OnEnter();

        if (this.fsm == null)
        {
            if (string.IsNullOrEmpty(this.fsmGameObjectName))
            {
                Debug.LogError("no fsm or fsm name given");
                Finish();
                return;
            }
            // The result is stored in the field, so later entries skip the search.
            this.fsm = getFsmByName(this.fsmGameObjectName);
        }

        if (this.fsm == null)
        {
            Debug.LogError("no fsm provided ?");
            Finish();
            return;
        }

        if (fsm.gameObject.activeSelf == false)
        {
            if (ignoreIfDeactivated)
            {
                Debug.LogWarning(this.GetType() + " > ignoreIfDeactivated ; event = " + this.fsm.gameObject.name + ":" + this.eventName);
                Finish();
                return;
            }
            // Reached only when ignoreIfDeactivated is false, so the GameObject is switched on
            // before the event is sent.
            fsm.gameObject.SetActive(true);
        }

        if (string.IsNullOrEmpty(this.eventName))
        {
            Debug.LogError("no event name provided ?");
            Finish();
            return;
        }

        this.fsm.SendEvent(this.eventName);
        Finish();
    }

    /// <summary>
    /// Returns the first PlayMakerFSM whose GameObject name or FSM name equals nm, or null when
    /// none matches. The search is unsorted, so which of several matches is returned is
    /// unspecified, and this overload skips inactive objects.
    /// </summary>
    public static PlayMakerFSM getFsmByName(string nm)
    {
        foreach (PlayMakerFSM pf in GameObject.FindObjectsByType<PlayMakerFSM>(FindObjectsSortMode.None))
        {
            if (pf.gameObject.name == nm)
                return pf;
            if (pf.FsmName == nm)
                return pf;
        }

        return null;
    }
}
