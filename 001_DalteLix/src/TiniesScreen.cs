/*
 * After screen setup, waits for engine boot to end before calling setupEngine, then waits for a
 * save to exist before calling setupSave. Both are empty hooks for subclasses.
 */
using System.Collections;
using fwp.screens;
using UnityEngine;

public class TiniesScreen : ScreenAnimated {
    protected override void screenSetup() {
        base.screenSetup();
        StartCoroutine( execDelay() );
    }

    // hack
    IEnumerator execDelay() {
        yield return new WaitUntil(() => !EngineBoot.IsBooting);
        setupEngine();

        yield return new WaitUntil(() => SaveMgr.HasSave);
        setupSave();
    }

    protected virtual void setupEngine() {
        
    }
    protected virtual void setupSave() {
        
    }
}
