/*
 * Polls every update until the game is revealed, then finishes. Revealed means no boot lock, no
 * loading screen, no circle fade and no visible fader. With verboseUpdate set, it logs which
 * condition is still holding it back.
 */
using HutongGames.PlayMaker;
using DalteLix.Singleton;
using UnityEngine;

public class FsmWaitForIngameReveal : FsmStateAction {
    public bool verboseUpdate;
    private AsyncBootLocker bootLock;
    
    public override void OnEnter() {
        base.OnEnter();
        if(verboseUpdate)
            Debug.Log("enter", Fsm.GameObject);
        bootLock = new AsyncBootLocker(false);
    }

    public override void OnUpdate() {
        base.OnUpdate();
        // The checks run in a fixed order, and the first one still active ends this update. The
        // log therefore names only that first blocker. A new locker is created on each entry, with
        // false as its argument.
        if (bootLock.isLocking()) {
            if(verboseUpdate)
                Debug.Log(" .. boot locking");
            return;
        }
        if (TinyScreenLoading.isScreenVisible()) {
            if(verboseUpdate)
                Debug.Log(" .. loading visible");
            return;
        }
        if (CircleFadeTransition.instance.isFading()) {
            if(verboseUpdate)
                Debug.Log(" .. circle fading");
            return;
        }
        if (DalteLix.Fader.Fader.instance.IsVisible) {
            if(verboseUpdate)
                Debug.Log(" .. fader :   still fading");
            return;
        }
        if(verboseUpdate)
            Debug.Log("fader :   finished");
        Finish();
    }

    public override void OnExit() {
        base.OnExit();
        if(verboseUpdate)
            Debug.Log("wait ingame : exit", Fsm.GameObject);
    }
}
