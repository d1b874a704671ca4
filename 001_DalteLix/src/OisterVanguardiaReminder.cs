/*
 * An NPC that sits idle until interacted with, then plays the first available dialog from its list
 * with a talking animation. It cannot be found while talking and becomes findable again when the
 * dialog finishes.
 */
using DalteLix.Singleton;
using UnityEngine;

public class OisterVanguardiaReminder : OisterTouchable
{
    [Header("Vanguardia Reminder Conditions")]
    public Animator reminder;
    public OisterNpcDialogs.NpcDialog[] dialogs;

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        LaunchIdleAnimation();
    }

    private void LaunchIdleAnimation()
    {
        reminder.SetBool("sideSitting", true);
    }

    private void LaunchTalkingAnimation(bool value)
    {
        reminder.SetBool("talking", value);
    }

    public override void StartInteraction(BrainBase brain, string action)
    {
        if (Verbosity) DebugLog("start interaction", brain, action);

        var dialog = getFirstAvailableDialog();

        if (dialog == null)
        {
            if (Verbosity) DebugLog("no dialog available");
            return;
        }

        // Hiding the NPC before the dialog starts stops a second interaction while it talks;
        // OnDialogFinished reverses both changes.
        SetFindable(false);
        LaunchTalkingAnimation(true);

        var dparams = dialog.Settings;
        // Adds a half-second pause after the dialog before the finish callback runs.
        dparams.delayAfter = 0.5f;

        TiniesDialogMgr.Instance.callDialogByUid(dialog.duid, dparams, OnDialogFinished);
    }

    private void OnDialogFinished()
    {
        SetFindable(true);
        LaunchTalkingAnimation(false);
    }

    private OisterNpcDialogs.NpcDialog getFirstAvailableDialog()
    {
        // The array order sets priority: the earliest available dialog wins, and null means
        // nothing is played.
        foreach (var dialog in dialogs)
        {
            if (dialog.IsAvailable) return dialog;
        }

        return null;
    }

}
