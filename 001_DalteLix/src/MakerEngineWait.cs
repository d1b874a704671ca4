/*
 * Base state action that checks each update until the boot locker stops locking, then calls
 * OnEngineReady, which finishes by default. The locker is created on entry from waitForSelection.
 * Subclasses can widen isLocking but cannot override OnUpdate.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine;

#region Base
public abstract class MakerEngineWait : FsmStateAction {
    public FsmBool waitForSelection;
    private AsyncBootLocker bootLocker = null;
    
    public override void OnEnter() {
        base.OnEnter();
        bootLocker = new AsyncBootLocker(waitForSelection.Value);
    }

    protected virtual bool isLocking() {
        if (bootLocker.isLocking())
            return true;
            
        return false;
    }

    public sealed override void OnUpdate() {
        base.OnUpdate();

        if (isLocking())
            return;
        
        OnEngineReady();
    }

    protected virtual void OnEngineReady() {
        Finish();
    }
}
#endregion
