/*
 * Ties the Bain help activity to OisterMinigame_Bain. Freezing the activity also stops the tiny's
 * phyla, and the reset after a win only marks the activity sleeping and waits.
 */
using System.Collections;
using UnityEngine;

public class CareActivity_Bain : CareActivityHelp
{
    #region Getter

    private OisterMinigame_Bain dirtyTiny => (OisterMinigame_Bain)minigame;

    #endregion

    #region UTILS

    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable() {
        base.MakeAvailable();
    }

    /// <summary>
    /// Replaces the base reset: the activity is marked sleeping, then the routine waits
    /// resetAfterWin seconds and ends with no further step.
    /// </summary>
    protected override IEnumerator ResetRoutine() {
        isSleeping = true;
        yield return new WaitForSeconds(resetAfterWin);
    }

    public override bool Freeze() {
        if(base.Freeze())
            dirtyTiny.FreezePhyla();

        return isVillageActive;
    }

    protected override string getStamp() => "[CareActivity Bain] ";

    #endregion
}
