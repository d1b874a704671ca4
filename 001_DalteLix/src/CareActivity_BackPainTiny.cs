/*
 * Ties the back-pain help activity to its OisterMinigame_BackPainTiny, so that freezing the
 * activity also freezes that minigame's phyla.
 */
using UnityEngine;

public class CareActivity_BackPainTiny : CareActivityHelp
{
    #region Getter

    private OisterMinigame_BackPainTiny sadTiny => (OisterMinigame_BackPainTiny)minigame;

    #endregion

    #region UTILS

    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable() {
        base.MakeAvailable();
    }

    /// <summary>
    /// The phyla stop only when the base freeze returns true, and the value returned is
    /// isVillageActive rather than that base result.
    /// </summary>
    public override bool Freeze() {
        if(base.Freeze())
            sadTiny.FreezePhyla();

        return isVillageActive;
    }

    protected override string getStamp() => "[CareActivity BackPainTiny] ";

    #endregion
}
