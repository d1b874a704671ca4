/*
 * Puddle play activity: adds a context-menu entry for MakeAvailable and returns its own stamp
 * prefix.
 */
using UnityEngine;

public class CareActivity_Flaque : CareActivityPlay
{
    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();
    }

    protected override string getStamp()
    {
        return "[CareActivity Flaque] ";
    }
}
