/*
 * After one frame, sends "Launch" to a PlayMaker FSM and waits until that FSM is disabled before
 * running the callback. A null FSM only gets the callback after that frame.
 */
using System;
using Cysharp.Threading.Tasks;

public class WaiterFsm : WaiterAbstract
{
    public WaiterFsm( PlayMakerFSM fsm, Action onCompletion ) 
        : base( onCompletion )
    {
        wrappingFsm( fsm ).Forget();
    }

    private async UniTaskVoid wrappingFsm(PlayMakerFSM fsm)
    {
        await UniTask.DelayFrame( 1 );
        if ( fsm != null )
        {
            TicoutSendPlaymakerEventBase.pmSendEvent( fsm, "Launch" );
            await UniTask.WaitUntil( () => !fsm.enabled );
        }
        onCompletion?.Invoke();
    }
}
