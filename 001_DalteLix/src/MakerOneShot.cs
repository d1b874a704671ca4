/*
 * Lets an FSM pass this action only once. The first run records a postcard under guid and
 * finishes; later runs find that postcard, switch the FSM's object off and stop the FSM.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

public class MakerOneShot : MakerEngineWait
{
    public string guid;

    public MakerOneShot()
    {
        guid = Guid.NewGuid().ToString();
    }

    protected override void OnEngineReady()
    {
        PostOffice po = SaveViewEvents.PostFsms;
        if (po.hasPostcard(guid))
        {
            Fsm.GameObject.SetActive(false);
            Fsm.Stop();
        }
        else
        {
            po.sendPostcard(guid);
            Finish();
        }
    }
}
