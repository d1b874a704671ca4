/*
 * A lazily created singleton that starts dialogs from resource assets and keeps running instances
 * in a list whose last entry counts as active. Played uids are recorded through the save's dialog
 * postcards. Calls by uid load "dialogs/<uid>"; a missing asset is marked played and the callback
 * fires at once. playDialog refuses empty uids and, unless parameters allow replay, already played
 * ones; otherwise it creates the instance, adds it and marks it played at once. When an instance
 * finishes, onDialogFinished marks it, waits its delay (1 s by default) and then removes it.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class TiniesDialogMgr
{
    const string fld_resource_dialog = "dialogs/";

    /// <summary>
    /// Added in playDialog and removed only in clearDialog after the post-dialog wait, so finished
    /// dialogs stay listed during that wait.
    /// </summary>
    List<DialogInstance> instances = new List<DialogInstance>();

    static TiniesDialogMgr instance;
    public static TiniesDialogMgr Instance
    {
        get
        {
            if (instance == null)
                instance = new TiniesDialogMgr();

            return instance;
        }
    }

    /// <summary>
    /// The most recently started instance counts as active.
    /// </summary>
    public DialogInstance getActiveDialog()
    {
        if (instances.Count <= 0) return null;
        return instances[instances.Count - 1];
    }

    /// <summary>
    /// True if any listed instance reports itself active, not only the last one.
    /// </summary>
    public bool IsAnyDialogLive
    {
        get
        {
            if (instances.Count <= 0) return false;
            for (int i = 0; i < instances.Count; i++)
                if (instances[i].isDialogActive())
                    return true; // un dialog est actif !
            return false;
        }
    }

    public bool isLockingPile() => IsAnyDialogLive;

    /// <summary>
    /// Picks the first non-empty uid not yet played, falling back to the last uid even if it was
    /// played. For example, with ["a","b","c"] and "a" played it picks "b"; with all played it
    /// picks "c". An empty array makes uids[-1] throw.
    /// </summary>
    public DialogInstance callFirstAvailableDialog(string[] uids, DataDialogParameters parameters, Action onFinished)
    {
        string best = null;
        foreach (string uid in uids)
        {
            if (string.IsNullOrEmpty(uid)) continue;
            if (isDialogPlayed(uid)) continue; 
            if(best==null) // keep the first one we see
                best = uid;
        }
        if (string.IsNullOrEmpty(best)) // no unplayed ? we take the last uid
            best = uids[uids.Length - 1];
        return callDialogByUid(best, parameters, onFinished);
    }

    /// <summary>
    /// This overload always allows replay.
    /// </summary>
    public DialogInstance callDialogByUid(string uid, Action onDialogFinished)
        => callDialogByUid(uid, DataDialogParameters.Replayable, onDialogFinished);

    public IEnumerator callDialogByUidAsync(string uid)
    {
        // Resolves to the two-argument overload, so Replayable parameters apply and there is no
        // callback.
        DialogInstance instance = callDialogByUid(uid, null);
        // callDialogByUid returns null for an empty, missing or already played uid, and this
        // lambda then ends the wait at once.
        yield return new WaitUntil(() => instance == null || !instance.isDialogActive());

        // Waits one more frame after the dialog ends before the coroutine finishes.
        yield return null;
    }

    public DialogInstance callDialogByUid(string uid, DataDialogParameters parameters, Action onDialogFinished)
    {
        if (string.IsNullOrEmpty(uid))
        {
            onDialogFinished?.Invoke();
            return null;
        }

        // The asset is loaded by name from the dialogs folder under Resources.
        DataTiniesDialog seq = Resources.Load<DataTiniesDialog>(fld_resource_dialog + uid);
        if (seq == null)
        {
            // A missing asset counts as played, so isDialogPlayed later reports true and
            // callFirstAvailableDialog skips it.
            MarkDialogAsPlayed(uid); // we will not check it again
            onDialogFinished?.Invoke();

            return null;
        }

        return playDialog(seq, parameters, onDialogFinished);
    }
    public DialogInstance callDialogByRef(DataTiniesDialog seq, Action onDialogFinished = null)
        => playDialog(seq, DataDialogParameters.Default, onDialogFinished);

    DialogInstance playDialog(DataTiniesDialog seq, DataDialogParameters parameters, Action onDialogFinished = null)
    {
        if (string.IsNullOrEmpty(seq.getDialogUid()))
        {
            Debug.LogError("dialog.seq #" + seq.name + " : /! seq dial uid is empty ?", seq);
            onDialogFinished?.Invoke();
            return null;
        }

        // Replayable parameters bypass the played check entirely.
        if (!parameters.canBeReplayed)
            if (isDialogPlayed(seq.getDialogUid()))
            {
                onDialogFinished?.Invoke();
                return null; // do not play that dialog anymore
            }

        var instance = new DialogInstance(seq, parameters, () => { onDialogFinished?.Invoke(); });
        instances.Add(instance);

        // Marked played when it starts, not when it ends, so isDialogPlayed is already true while
        // it runs.
        MarkDialogAsPlayed(seq.getDialogUid());
        return instance;
    }

    /// <summary>
    /// Marks the instance, starts the delayed cleanup without awaiting it, then stops the chalk
    /// sound emitter.
    /// </summary>
    public void onDialogFinished(DialogInstance instance)
    {
        instance.markPlayed();

        taskWaitAfterDialog(instance);

        // stop sfx chalkboard if playing
        FmodWrapper.Wrapper.keyOffSpecificEmitter("dialog-chalk");
    }

    async void taskWaitAfterDialog(DialogInstance instance)
    {
        // The wait is the instance's delay when it has one, else 1 s. The cast truncates to
        // milliseconds, so 2.5 gives 2500 ms and 0.0015 gives 1 ms. With ignoreTimeScale false,
        // the wait follows Time.timeScale.
        float time = 1;
        if (instance.HasDelay)
            time = instance.Delay;

        await UniTask.Delay((int)(time * 1000), false, PlayerLoopTiming.Update);

        // onDelayed runs before clear and removal, so the instance is still listed while it runs.
        instance.onDelayed();

        clearDialog(instance);
    }

    void clearDialog(DialogInstance instance)
    {
        instance.clear();
        instances.Remove(instance);
    }

    // simply a static wrapper shortcut
    public static void MarkDialogAsPlayed(string duid)
    {
        // An empty uid is logged and nothing is recorded.
        if (string.IsNullOrEmpty(duid))
        {
            Debug.LogError("mark dialog as played but duid is null/empty"); return;
        }

        SaveViewEvents.PostDialogs.sendDialogFinished(duid);
    }


    public bool isDialogPlayed(string dialogUid)
    {
        // Without a dialog postcard store, nothing counts as played.
        if (SaveViewEvents.PostDialogs == null) return false;
        return SaveViewEvents.PostDialogs.hasPostcard(dialogUid);
    }


    public bool isAbsorb() => true;
    public bool IsSelectable() => true;

    public void onSelected() { }

    public void onUnselected() { }
}
