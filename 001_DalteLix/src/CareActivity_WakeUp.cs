/*
 * Ties the wake-up help activity to OisterMinigame_WakeUp. It exposes the trigger's findability
 * and the minigame's NPC despawn, and replaces the reset after a win with a sleep flag and a wait.
 */
using System.Collections;
using UnityEngine;

public class CareActivity_WakeUp : CareActivityHelp
{
    #region UTILS

    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable() {
        base.MakeAvailable();
    }
    protected override string getStamp() => "[CareActivity WakeUp] ";

    protected override IEnumerator ResetRoutine() {
        isSleeping = true;
        yield return new WaitForSeconds(resetAfterWin);
    }

    public void SetFindable(bool findable) => trigger.SetFindable(findable);

    /// <summary>
    /// Throws NullReferenceException if the minigame is not an OisterMinigame_WakeUp, since the as
    /// cast then yields null.
    /// </summary>
    public void DematNPC() => (minigame as OisterMinigame_WakeUp).DematNPC();

    #endregion
}
