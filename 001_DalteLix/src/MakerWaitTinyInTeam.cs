/*
 * A MakerWait whose condition is that every non-null listed brain is in the circus of the
 * currently selected tiny. It overrides isSatisfied, SanityCheck and GetUpdateTime, the last
 * returning 0.33 s.
 */
using System.Linq;

using HutongGames.PlayMaker;

using UnityEngine;

public class MakerWaitTinyInTeam : MakerWait
{
    public BrainSelector[] tinies;

    protected override bool isSatisfied()
    {
        return hasLanravex();
    }

    /// <summary>
    /// Returns false when no tiny is selected, or when any listed selector resolves to null or lies
    /// outside the circus. Null entries are skipped, so an array holding only nulls returns true.
    /// </summary>
    bool hasLanravex()
    {
        var candidases = TinySelector.instance.getCurrentTiny();

        if (candidases == null)
        {
            return false;
        }

        KappaCircusProxy circusProxy = candidases.GetCapacityOfType<KappaCircusProxy>();

        bool selection = true;
        foreach (var signatureTiny in tinies)
        {
            if (signatureTiny == null) continue;
            BrainBase instance = signatureTiny.Get();
            if (instance == null)
            {
                Debug.LogWarning("MakerWaitTinyInTeam: instance is null ? " + signatureTiny);
                selection = false;
            }
            else if (!circusProxy.Contains(instance))
            {
                selection = false;
            }
        }

        return selection;
    }

    /// <summary>
    /// Returns false for an empty array. Null entries and selectors that resolve to nothing are
    /// only logged, and the result then comes from the base check.
    /// </summary>
    protected override bool SanityCheck()
    {
        if (this.tinies.Length == 0)
        {
            Debug.LogError("missing tinies implem " + Fsm.GameObject, Fsm.GameObject);
            return false;
        }

        foreach (var signatureTiny in tinies)
        {
            if (signatureTiny == null)
            {
                Debug.LogError("sanity?\tnull entry in tinies[]", this.Fsm.GameObject);
                // Null entries are skipped here, as in hasLanravex.
                continue;
            }
            if (signatureTiny.Get() == null)
            {
                Debug.LogError("sanity?\t(FSM:" + Fsm.Name + ") -can't get() merlie-", this.Fsm.GameObject);
                Debug.LogError($"brain selector\t{signatureTiny.selector}:{signatureTiny.identity}");
            }
        }

        return base.SanityCheck();
    }

    protected override float GetUpdateTime()
    {
        return 0.33f;
    }
}
