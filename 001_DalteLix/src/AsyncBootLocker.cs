/*
 * Reports a lock from construction until boot settles: optionally until a controlled selection
 * exists, then until the engine boot and biome startup flags clear, then for a few more frames.
 * isLocking reads frameDelay, which play sets to -1 only at the end, and stringify names the
 * current wait step.
 */
using System;
using Cysharp.Threading.Tasks;

public class AsyncBootLocker
{
    private bool _waitSelection;
    private string stringifyState;
    private int frameDelay = 5;

    public AsyncBootLocker( bool waitForSelection )
    {
        _waitSelection = waitForSelection;
        play();
    }

    private async void play()
    {
        frameDelay = 5;
        if( _waitSelection )
        {
            stringifyState = "wait.selector";
            await UniTask.WaitUntil( () => TinySelector.instance != null );
            stringifyState = "wait.selection";
            await UniTask.WaitUntil( () => TinySelector.instance.HasControlledSelection );
        }

        stringifyState = "wait.booter.done booting";
        await UniTask.WaitUntil( () => EngineBoot.IsBooting == false );
        stringifyState = "wait.startup.done beeing busy";
        await UniTask.WaitUntil( () => BiomeStartup.IsBusy == false );

        // The label keeps the starting count. With 5, five frames pass (5 down to 0) before
        // frameDelay becomes -1 and isLocking turns false.
        stringifyState = "wait.delay." + frameDelay;
        while( frameDelay > 0 )
        {
            await UniTask.NextFrame();
            if( frameDelay > 0 )
                frameDelay--;
        }

        frameDelay = -1;
        await UniTask.NextFrame();
    }

    public bool isLocking()
    {
        return frameDelay > -1;
    }

    public string stringify()
    {
        return "[boot-locker] " + stringifyState;
    }
}
