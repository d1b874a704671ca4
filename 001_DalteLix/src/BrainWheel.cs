/*
 * A factory product brain that Initialize activates and materializes, while Recycle waits in the
 * background until the brain is ready, then dematerializes and deactivates it.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Factory;
using System;

public class BrainWheel : BrainBase, IProduct
{
    public void Initialize()
    {
        gameObject.SetActive(true);
        materialize();
    }
    public void Recycle()
    {
        MakeSureBrainIsReadyBeforeRecycling().Forget();
    }
    async UniTaskVoid MakeSureBrainIsReadyBeforeRecycling()
    {
        await UniTask.WaitUntil(()=>IsReadyDelayed);
        dematerialize();
        gameObject.SetActive(false);
    }
}
