/*
 * Condition met when the dialog manager reports the dialog uid as played.
 */
using UnityEngine;
using DalteLix.Tico;

[System.Serializable]
public class TicondDialog : Ticond {

    public string dialogUid;

    protected override bool Satisfied() {
        // In the editor an empty uid counts as met after a warning, and anywhere a missing dialog
        // manager does too, so neither case fails.
        if (Application.isEditor && string.IsNullOrEmpty(dialogUid))
        {
            Debug.LogWarning("[ticond] CANT : no dialogUID, null/empty");
            return true;
        }

        if (TiniesDialogMgr.Instance == null) {
            Debug.LogWarning("[ticond] CANT : dialog mgr null");
            return true;
        }

        return TiniesDialogMgr.Instance.isDialogPlayed(dialogUid);
    }
}
