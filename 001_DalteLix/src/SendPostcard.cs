/*
 * Sends the named postcard through the post office of the given miome uid, passing the mailbox
 * delivery flag, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class SendPostcard : FsmStateAction
{
    public bool deliverEventToMailbox;
    public string miomeUid;
    public string eventName;


    public override void OnEnter()
    {
        base.OnEnter();
        PostOffice po = PostOffice.fetchMiomePost(this.miomeUid);
        po.sendPostcard(this.eventName, this.deliverEventToMailbox);
        Finish();
    }
}
