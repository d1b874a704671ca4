/*
 * Polls every 0.1 seconds until all presence targets report IsReadyDelayed, then finishes.
 * Subclasses extend the wait by overriding execWait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MakerWaitTioReady : HutongGames.PlayMaker.FsmStateAction {
    public TiniesPresence[] targets;
    
    private const float freq = 0.1f;
    
    public override void OnEnter() {
        base.OnEnter();
        StartCoroutine(execMaker());
    }

    private IEnumerator execMaker() {
        yield return execWait();
        Finish();
    }

    protected virtual IEnumerator execWait() {
        bool token = true;
        // The delay follows each check, so the wait yields at least once even when every target is
        // already ready.
        while (token) {
            token = false;
            foreach (var item in targets) {
                if (!item.IsReadyDelayed) {
                    token = true;
                }
            }
            yield return new WaitForSeconds(freq);
        }
    }
}
