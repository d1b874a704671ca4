/*
 * Brings each dead team member back to life one at a time. It collects the team members whose
 * death capacity reports them dead, then walks that list from the end. Each member gets a shared
 * resurrect order at a position that the owner's callback picks from its list index, with a fixed
 * pause after each one.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Linq;
using DalteLix.Singleton;
using UnityEngine;

public class DeadTiniesRespawner
{
    // shared order, reused for every resurrection
    private static TicoutOrderToResurrect orderToResurrect;

    private float respawnTimeOffset;
    private Func<int, Vector2> getResurrectionPositionFor;

    public DeadTiniesRespawner(float respawnTimeOffset, Func<int, Vector2> getResurrectionPositionFor)
    {
        this.respawnTimeOffset = respawnTimeOffset;
        this.getResurrectionPositionFor = getResurrectionPositionFor;
    }

    public async UniTask Respawn()
    {
        BrainBase[] deadTinies = GetDeadTinies();

        for (int i = deadTinies.Length - 1; i >= 0; i--)
        {
            ResurrectAtPosition(deadTinies[i], getResurrectionPositionFor(i));
            // Seconds become truncated milliseconds, so 0.4 gives 400 ms. The pause also follows
            // the last resurrection, so the returned task ends one offset after it.
            await UniTask.Delay((int)(respawnTimeOffset * 1000f));
        }
    }

    private BrainBase[] GetDeadTinies()
    {
        return Singleton<TinyTeam>.instance.Where(tiny => IsDead(tiny)).ToArray();
    }

    private bool IsDead(BrainBase brain)
    {
        // A brain without the death capacity counts as alive, because the null result falls back
        // to false.
        return brain.GetConcreteCapacityOfType<KappaToDie>()?.IsDead() ?? false;
    }

    public void ResurrectAtPosition(BrainBase brain, Vector2 position)
    {
        if (orderToResurrect == null)
        {
            orderToResurrect = new TicoutOrderToResurrect();
        }

        if (orderToResurrect.brainToOrder == null)
        {
            orderToResurrect.brainToOrder = new BrainSelector { selector = BrainSelector.SelectorType.ByReference };
        }

        orderToResurrect.brainToOrder.reference = brain;
        orderToResurrect.position = position;
        orderToResurrect.Execute();
    }
}
