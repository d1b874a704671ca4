/*
 * Waits until the dialog with the given uid has been played, polling every two seconds. It then
 * waits until no dialog is live and the common dialog UI is hidden, and only then finishes. An
 * empty uid finishes at once.
 */
using HutongGames.PlayMaker;
using System;
using System.Collections;
using UnityEngine;

public class MakerWaitDialog : FsmStateAction
{
    public string dialogUid;

    public override void OnEnter()
    {
        base.OnEnter();

        if (String.IsNullOrEmpty(this.dialogUid))
        {
            Debug.LogWarning("fsm wait dialog > no uid given");
            Finish();
            return;
        }

        StartCoroutine(execWaitDialog());
    }

    IEnumerator execWaitDialog()
    {
        while (!TiniesDialogMgr.Instance.isDialogPlayed(this.dialogUid))
        {
            yield return new WaitForSeconds(2.0f);
        }
        yield return new WaitUntil(() => { return TiniesDialogMgr.Instance.IsAnyDialogLive == false; });
        yield return new WaitUntil(() => { return CommonUiMgr.instance.dialog.isVisible() == false; });
        Finish();
    }
}
