/*
 * Ties the stuck-tiny help activity to OisterMinigame_StuckTiny. The inspector's orientation
 * choice is passed into the minigame before it becomes available, and both of its tinies are
 * despawned when the activity stops being available. Freezing the activity also freezes its phyla.
 */
using UnityEngine;

public class CareActivity_StuckTiny : CareActivityHelp
{
    /// <summary>
    /// Copied into the minigame on every MakeAvailable call, so a change here takes effect on the
    /// next one.
    /// </summary>
    [SerializeField] private bool stuckVertical = true;

    #region Getter

    private OisterMinigame_StuckTiny stuckTiny => (OisterMinigame_StuckTiny)minigame;

    #endregion
    #region UTILS

    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable() {
        // Assigned before base.MakeAvailable so that the value is already in place for anything
        // the base call triggers.
        stuckTiny.StuckVertical = stuckVertical;
        base.MakeAvailable();
    }

    [ContextMenu("Make Activity Unavailable")]
    public override void MakeUnavailable() {
        // Both lanravex are despawned after the base call, so none stay in the scene once
        // unavailable.
        base.MakeUnavailable();
        stuckTiny.DespawnAllLanravex();
    }

    public void SetTrigger(bool findable) => trigger.SetFindable(findable);

    protected override string getStamp() => "[CareActivity StuckTiny] ";

    public override bool Freeze() {
        if(base.Freeze())
            stuckTiny.FreezePhyla();

        return isVillageActive;
    }
    #endregion
}
