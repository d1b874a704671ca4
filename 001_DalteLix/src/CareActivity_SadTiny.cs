/*
 * Ties the sad-tiny help activity to OisterMinigame_SadTiny, so that freezing the activity also
 * freezes that minigame's phyla.
 */
using UnityEngine;

public class CareActivity_SadTiny : CareActivityHelp
{
    #region Getter

    private OisterMinigame_SadTiny sadTiny => (OisterMinigame_SadTiny)minigame;

    #endregion

    #region UTILS

    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable() {
        base.MakeAvailable();
    }

    /// <summary>
    /// Phyla are frozen only if the base freeze returns true, while isVillageActive is returned
    /// either way.
    /// </summary>
    public override bool Freeze() {
        if(base.Freeze())
            sadTiny.FreezePhyla();

        return isVillageActive;
    }

    protected override string getStamp() => "[CareActivity SadTiny] ";

    #endregion
}
