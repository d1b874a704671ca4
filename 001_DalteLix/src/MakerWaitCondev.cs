/*
 * Holds the state until the conditional event is satisfied. A missing or already satisfied
 * condition finishes on entry. Otherwise a coroutine re-checks every checkFrequency seconds, or
 * OnUpdate checks every frame when frequency polling is off or the period is not positive.
 */
using HutongGames.PlayMaker;
using System.Collections;
using UnityEngine;

public class MakerWaitCondev : FsmStateAction
{
    public DataConditionnalEvent condev;

    /// <summary>
    /// Example: useFrequency true with checkFrequency 0 still falls back to per-frame checks.
    /// </summary>
    private bool UseFreq => this.useFrequency && this.checkFrequency > 0;

    public bool useFrequency = true;
    public float checkFrequency = 1.0f;

    public override void OnEnter()
    {
        base.OnEnter();

        if (this.condev == null)
        {
            Debug.LogWarning("no condev given ?");
            Finish();
            return;
        }

        if (condev.IsSatisfied)
        {
            Finish();
            return;
        }

        if (UseFreq)
        {
            // The coroutine's first test repeats the failed entry check, so the first real
            // re-check comes one period later.
            StartCoroutine(execUpdate());
        }
    }
    IEnumerator execUpdate()
    {
        while (!condev.IsSatisfied)
        {
            yield return new WaitForSeconds(this.checkFrequency);
        }
        Finish();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (!UseFreq && condev.IsSatisfied)
        {
            Finish();
        }
    }
}
