/*
 * Fetches the global post office on entry and holds the state until it has the named postcard,
 * checking every frame.
 */
using HutongGames.PlayMaker;

public class MakerWaitForPostcard : FsmStateAction
{
    public bool biomeLinked;
    public string postcard;

    PostOffice po;

    public override void OnEnter()
    {
        base.OnEnter();
        this.po = PostOffice.fetchPost("PO&globals");
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (this.po.hasPostcard(this.postcard))
        {
            Finish();
        }
    }
}
