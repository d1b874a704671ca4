/*
 * Waits until every presence target is ready, then materializes or dematerializes each target
 * according to the materialize flag.
 */
using System.Collections;
using UnityEngine;

public class MakerTioPresence : MakerWaitTioReady {
    public bool materialize;
    public override void OnEnter() {
        base.OnEnter();
        Debug.LogWarning("[CHECK] metarialize(bool) | on :"+Fsm.GameObject.name, Fsm.GameObject);
    }

    protected override IEnumerator execWait() {
        // The base wait runs first. The parent coroutine finishes the action only after this
        // override returns.
        yield return base.execWait();
        
        foreach (var item in targets)
        {
            if(materialize)
                item.materialize();
            else
                item.dematerialize();
        }
    }
}
