/*
 * Kebab play activity with a context-menu MakeAvailable and a reset routine of its own.
 */
using System.Collections;
using UnityEngine;

public class CareActivity_Kebab : CareActivityPlay
{
    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable()
    {
        base.MakeAvailable();
    }

    protected override string getStamp()
    {
        return "[CareActivity Kebab] ";
    }

    /// <summary>
    /// Sets isSleeping at once and then waits resetAfterWin seconds before the routine ends.
    /// </summary>
    protected override IEnumerator ResetRoutine()
    {
        isSleeping = true;
        yield return new WaitForSeconds(resetAfterWin);
    }
}
