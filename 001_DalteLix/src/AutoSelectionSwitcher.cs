/*
 * When the brain that is currently controlled dies, this waits one second and then hands control
 * to the living team member nearest to the spot where it died. A later death of the selected brain
 * stops any pending switch and restarts the wait, so at most one switch coroutine is tracked at a
 * time. If no member is alive, the selection is left as it is.
 */
using System;
using System.Collections;
using System.Linq;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;

public class AutoSelectionSwitcher : TiniesObject
{
    private WaitForSeconds sleepOneSecond;

    private Coroutine switchSelectionCoroutine;

    protected override void build()
    {
        base.build();

        // One WaitForSeconds is created here and reused by every run of the coroutine.
        sleepOneSecond = new WaitForSeconds(1f);
        MessageBroker.instance.Subscribe<BrainDeathEvent>(OnBrainDeath);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        MessageBroker.instance.Unsubscribe<BrainDeathEvent>(OnBrainDeath);
    }

    private void OnBrainDeath(in MessagePayload<BrainDeathEvent> msg)
    {
        if (IsCurrentlySelected(msg.data.deadBrain))
        {
            if (switchSelectionCoroutine != null)
            {
                StopCoroutine(switchSelectionCoroutine);
            }
            switchSelectionCoroutine = StartCoroutine(TryToSwitchSelectionAfterALittleWhile(msg.data.deadBrain.position));
        }
    }

    private bool IsCurrentlySelected(BrainBase brain)
    {
        return brain == TinySelector.instance.getCurrentControllable();
    }

    private IEnumerator TryToSwitchSelectionAfterALittleWhile(Vector2 deathPos)
    {
        // deathPos holds the position taken when the event arrived, not where the brain is after
        // the wait.
        yield return sleepOneSecond;

        BrainBase brain = GetNearestAlive(deathPos);
        if (brain != null)
        {
            TinySelector.instance.setControllableSelection(brain);
        }
        // The handle is cleared once the coroutine finishes, so the next death does not stop a
        // coroutine that has already ended.
        switchSelectionCoroutine = null;
    }

    private BrainBase GetNearestAlive(Vector2 referencePosition)
    {
        // Ordering by squared distance gives the same order as real distance without a square
        // root; members 3 and 4 units away compare as 9 and 16.
        return Singleton<TinyTeam>.instance
            .Where((tiny) => !tiny.GetConcreteCapacityOfType<KappaToDie>().IsDead())
            .OrderBy(tiny => SquaredDistance(tiny.position, referencePosition))
            .FirstOrDefault();
    }

    private float SquaredDistance(Vector2 a, Vector2 b) => (a - b).sqrMagnitude;

}
