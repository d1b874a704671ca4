/*
 * Chorale play activity with a context-menu MakeAvailable, whose reset routine marks the activity
 * sleeping and then waits resetAfterWin seconds.
 */
using System.Collections;
using DalteLix.Phyla;
using UnityEngine;

public class CareActivity_Chorale : CareActivityPlay
{
    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();
    }

    protected override string getStamp()
    {
        return "[CareActivity Chorale] ";
    }

    protected override IEnumerator ResetRoutine()
    {
        isSleeping = true;

        yield return new WaitForSeconds(resetAfterWin);
    }
}
