/*
 * Label that shows the active save's ToString text, or "-none-" when no save is active.
 */
using UnityEngine;

public class UiSaveDeets : UiLabelTemp
{
    protected override string solveLabel()
    {
        TiniesSaveDispatcher save = SaveMgr.SaveActive;

        if (save == null) return "-none-";

        return save.ToString();
    }
}
