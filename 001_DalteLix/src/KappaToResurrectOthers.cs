/*
 * Revives dead brains near this one by running a resurrect order that targets one brain by
 * reference. StartRitual and StopRitual only switch the "resurrecting" appearance bool. For each
 * valid target, a navigable position is searched near this brain with the arguments 4 and 2. If
 * one is found, the order is pointed at the target and the position and executed. The batch
 * overload spaces revivals 100 ms apart and returns at once.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;


public class KappaToResurrectOthers : KappaAction
{
    private TicoutOrderToResurrect orderToResurrect;

    public override void EarlyInit()
    {
        base.EarlyInit();
        // One order is built and reused; each Resurrect overwrites its reference and position
        // before Execute.
        orderToResurrect = new TicoutOrderToResurrect
        {
            brainToOrder = new BrainSelector
            {
                selector = BrainSelector.SelectorType.ByReference
            }
        };
    }

    public void StartRitual()
    {
        Appearance.SetBool("resurrecting", true);
    }

    public void StopRitual()
    {
        Appearance.SetBool("resurrecting", false);
    }
    
    public void Resurrect(IEnumerable<BrainBase> others)
    {
        ResurrectAsync(others).Forget();
    }

    private async UniTaskVoid ResurrectAsync(IEnumerable<BrainBase> others)
    {
        foreach (var other in others)
        {
            // The result is ignored, so a brain that fails still costs its 100 ms delay.
            Resurrect(other);

            await UniTask.Delay(100);
        }
    }

    public bool Resurrect(BrainBase other)
    {
        if (!IsValid(other))
        {
            return false;
        }

        if (Position.TryToFindNavigablePositionNearBy(brain.transform, 4, 2, out var position))
        {
            orderToResurrect.brainToOrder.reference = other;
            orderToResurrect.position = position;
            orderToResurrect.Execute();

            return true;
        }

        return false;
    }

    private bool IsValid(BrainBase target)
    {
        // Rejects this brain itself and any target that is not dead.
        return target != brain && BrainUtility.IsDead(target);
    }
}
