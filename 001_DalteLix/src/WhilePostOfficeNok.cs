/*
 * Holds the state until the miome's post office, fetched anew each frame, has the postcard
 * eventUid. A missing post office keeps the state waiting.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class WhilePostOfficeNok : FsmStateAction
{
    public string miomeUid;
    public string eventUid;

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (DoCompare())
        {
            Finish();
        }
    }

    bool DoCompare()
    {
        PostOffice po = PostOffice.fetchMiomePost(miomeUid);
        if (po != null && po.hasPostcard(this.eventUid))
        {
            return true;
        }

        return false;
    }
}
