/*
 * Creates this kappa's pickaxe brain from a prefab in EarlyInit and dematerializes it once it
 * reports ready, so it starts hidden. Afterwards a plain availability flag is kept, and the
 * pickaxe is handed out and hidden again on request. UnlockV2 swaps this kappa's visuals and
 * upgrades the pickaxe as well.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class KappaPickaxeProxy : KappaProxy
{
    public BrainPickaxe pickaxePrefab;
    [SerializeField] private GameObject[] v1GameObjects;
    [SerializeField] private GameObject[] v2GameObjects;

    private BrainPickaxe pickaxe;
    private bool available;

    public override void EarlyInit()
    {
        base.EarlyInit();
        available = true;
        // One pickaxe instance per EarlyInit call; GetBrain and ReturnPickaxe both act on it.
        pickaxe = Instantiate(pickaxePrefab);

        WaitForPickaxeToBeReadyBeforeDematerialize().Forget();
    }

    private async UniTaskVoid WaitForPickaxeToBeReadyBeforeDematerialize()
    {
        // The pickaxe is polled each Update until IsReadyDelayed is true, because dematerializing
        // it earlier would act on an uninitialized brain.
        await UniTask.WaitUntil(() => pickaxe.IsReadyDelayed, PlayerLoopTiming.Update);
        pickaxe.dematerialize();
    }

    public void UnlockV2()
    {
        foreach (var go in v1GameObjects)
        {
            go.SetActive(false);
        }

        foreach (var go in v2GameObjects)
        {
            go.SetActive(true);
        }

        pickaxe.UnlockV2();
    }

    public bool IsAvailable()
    {
        return available;
    }

    public void MarkAsAvailable()
    {
        available = true;
    }

    public void MarkAsUnavailable()
    {
        // Only the flag changes; the pickaxe itself is neither shown nor hidden here.
        available = false;
    }

    public BrainPickaxe GetBrain()
    {
        return pickaxe;
    }

    public void ReturnPickaxe()
    {
        pickaxe.dematerialize();
    }
}
