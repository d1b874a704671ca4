/*
 * A play care activity that only adds an inspector menu entry for making itself available, plus
 * its log stamp.
 */
using UnityEngine;

public class CareActivity_Sieste : CareActivityPlay
{
    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();
    }
    protected override string getStamp() => "[CareActivity Bubble] ";
}
