/*
 * Double Dutch play activity whose overrides defer to the base class, except MakeUnavailable,
 * which also stops every coroutine running on this component after the base call.
 */
using UnityEngine;

public class CareActivity_DoubleDutch : CareActivityPlay
{
    public override bool InitializeObject()
    {
        return base.InitializeObject();
    }

    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();
    }

    public override void MakeUnavailable()
    {
        base.MakeUnavailable();
        StopAllCoroutines();
    }

    protected override void OnGameStop()
    {
        base.OnGameStop();
    }

    protected override string getStamp()
    {
        return "[CareActivity DoubleDutch] ";
    }
}
