/*
 * Checks whether a miome's post office holds a postcard with the given event id. It sends the
 * received or the absent event to match, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class HasPostOfficeReceived : FsmStateAction {

    public string miomeUid;
    public string eventUid;
    
    [HutongGames.PlayMaker.Tooltip("Event sent if Float 1 equals Float 2 (within Tolerance)")]
    public FsmEvent received;
    [HutongGames.PlayMaker.Tooltip("Event sent if Float 1 is less than Float 2")]
    public FsmEvent absent;
    
    
    /// <summary>
    /// Reset clears both event fields.
    /// </summary>
    public override void Reset() {
        base.Reset();
        received = null;
        absent = null;
    }

    public override void OnEnter() {
        base.OnEnter();
        DoCompare();

        Finish();
    }

    void DoCompare() {
        // If fetching the post or querying it throws, the exception is logged with the FSM name
        // and swallowed. Neither event is sent, and the action still finishes.
        try {
            PostOffice post = PostOffice.fetchMiomePost(miomeUid);
            Fsm.Event(post.hasPostcard(eventUid) ? received : absent );
        }
        catch {
            Debug.LogError( "failure fetch post : "+Fsm.Name, Fsm.GameObject);
        }
    }
} 
