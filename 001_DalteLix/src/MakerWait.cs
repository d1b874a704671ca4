/*
 * Base state action for polled waits. It finishes at once if the sanity check fails or no wait is
 * needed. Otherwise a coroutine checks isSatisfied every GetUpdateTime seconds (1 by default) and
 * finishes once the check holds. The narrative overflow subclass waits for the subtitle UI to stop
 * playing overflow and can lock inputs meanwhile.
 */
using System.Collections;
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine;

#region Base
public abstract class MakerWait : FsmStateAction {
    public override void OnEnter() {
        base.OnEnter();
        if (!SanityCheck()) {
            Debug.LogError("no wait: failed sanity check");
            Finish();
            return;
        }
        
        if (!IsWaitNeeded()) {
            Finish();
            return;
        }
        StartCoroutine(execCheck());
    }

    protected virtual bool SanityCheck() {
        return true;
    }
    
    protected virtual bool IsWaitNeeded() {
        return true;
    }

    protected virtual float GetUpdateTime() {
        return 1f;
    }

    /// <summary>
    /// The first check happens before any delay, so an already satisfied condition finishes without
    /// waiting. The start and over hooks run only on this coroutine path.
    /// </summary>
    private IEnumerator execCheck() {
        reactCheckStarted();
        
        while (!isSatisfied()) {
            yield return new WaitForSeconds(GetUpdateTime());
        }
        reactCheckOver();
        Finish();
    }

    protected virtual void reactCheckStarted() { }
    protected virtual void reactCheckOver() { }

    protected abstract bool isSatisfied();
}
#endregion

#region specifics

public class MakerWaitForNarrativeOverflow : MakerWait {
    private UiSubtitle uis;
    public bool lockInputs;

    public override void OnEnter() {
        // The subtitle UI is looked up before base.OnEnter because the base calls IsWaitNeeded
        // during entry.
        uis = GameObject.FindAnyObjectByType<UiSubtitle>();
        base.OnEnter();
    }

    protected override bool isSatisfied() {
        // A missing UI counts as satisfied, so the loop cannot stall on it.
        if (uis == null) {
            return true;
        }
        return !uis.IsPlayingOverflow;
    }

    protected override bool IsWaitNeeded() {
        if (uis == null) {
            Debug.Log("no subtitle ui ?");
            return false;
        }
        if (!uis.IsPlayingOverflow) {
            Debug.Log("not playing overflow");
            return false;
        }
        return uis.IsPlayingOverflow;
    }

    protected override void reactCheckStarted() {
        base.reactCheckStarted();
        if (lockInputs)
            toggleControlsLocked(true);
    }
    protected override void reactCheckOver() {
        base.reactCheckOver();
        if (lockInputs)
            toggleControlsLocked(false);
    }

    /// <summary>
    /// The lock set in reactCheckStarted is released only in reactCheckOver.
    /// </summary>
    private void toggleControlsLocked(bool locked) {
        Debug.Log("LOCK?"+locked);
        TicoutSetInputsBlockerActive act = new() {
            value = locked
        };
        act.Execute();
    }
}

#endregion
