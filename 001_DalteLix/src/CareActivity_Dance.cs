/*
 * Dance play activity that exposes MakeAvailable in the Inspector context menu and returns its own
 * stamp.
 */
using UnityEngine;

public class CareActivity_Dance : CareActivityPlay
{
    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();
    }

    protected override string getStamp()
    {
        return "[CareActivity Dance] ";
    }
}
