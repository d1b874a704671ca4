/*
 * Holds the state until the encyclopedia contains the monitored signature. The test runs once on
 * entry and then every frame.
 */
using HutongGames.PlayMaker;

public class MakerWaitForEncyclopediaSignature : FsmStateAction
{
    public SignatureEncyclopedia signartureToMonitor;

    public override void OnEnter()
    {
        base.OnEnter();

        if (Encyclopedia.Instance.Contains(this.signartureToMonitor))
        {
            Finish();
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (Encyclopedia.Instance.Contains(this.signartureToMonitor))
        {
            Finish();
        }
    }
}
