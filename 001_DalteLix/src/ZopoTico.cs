/*
 * A portal that can be one-shot and is driven by condition and outcome lists. Crossing in needs
 * the base checks plus every enter condition, and an empty list passes. Otherwise the unmet
 * conditions can be shown at a marker. Crossing in runs the enter outcomes, and crossing out,
 * gated the same way by exit conditions, hides that display and runs the exit outcomes. Instances
 * join a TinyFacebook group at setup so fetch can find them by name suffix.
 */
using MackySoft.SerializeReferenceExtensions;
using DalteLix.Tico;
using UnityEngine;
using fwp.industries.facebook;

public class ZopoTico : ZonePortalOnce
{
    [Header("On Enter"), Space]
    public bool showEnterTiconds;
    [VisibleWhenBool("showEnterTiconds", true)] public Transform enterTicondsPosition;
    [SerializeReference, SubclassSelector] public Ticond[] onEnterTiconds;
    [SerializeReference, SubclassSelector] public Ticout[] onEnterTicouts;

    [Header("On Exit"), Space]
    [SerializeReference, SubclassSelector] public Ticond[] onExitTiconds;
    [SerializeReference, SubclassSelector] public Ticout[] onExitTicouts;

    protected override void setupInternal()
    {
        base.setupInternal();

        // ZonePortalOnce unsubscribes once a oneShot portal is crossed, so crossed portals drop
        // out of fetch results.
        TinyFacebook.sub<ZopoTico>(this);
    }



    #region 

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);
    }

    protected override bool evalCrossIn(iZoneCrosser crosser)
    {
        if (base.evalCrossIn(crosser) == false) return false;

        // An empty condition list lets the crossing through without evaluation.
        bool flag = onEnterTiconds.Length == 0;
        if (flag == false) flag = TicoUtility.ConditionsAreSatisfied(onEnterTiconds);
        if (flag) return true;

        if (showEnterTiconds)
        {
            // enterTicondsPosition must be assigned whenever showEnterTiconds is on.
            TicondVisualUtility.Display(onEnterTiconds, enterTicondsPosition.position);
        }

        return false;
    }
    protected override void reactCrossIn(iZoneCrosser crosser)
    {
        base.reactCrossIn(crosser);
        TicoUtility.ExecuteAll(onEnterTicouts);
    }

    protected override bool evalCrossOut(iZoneCrosser crosser)
    {
        if (base.evalCrossOut(crosser) == false) return false;

        bool flag = onExitTiconds.Length == 0;
        if (flag == false) flag = TicoUtility.ConditionsAreSatisfied(onExitTiconds);

        if (flag) return true;

        return false;
    }

    protected override void reactCrossOut(iZoneCrosser crosser)
    {
        base.reactCrossOut(crosser);
        TicondVisualUtility.Hide(this.onEnterTiconds); //on crosser out, no longer display ticonds cost
        TicoUtility.ExecuteAll(onExitTicouts);
    }

    public static ZopoTico fetch(string nmEndWith)
    {
        // Returns the first group member whose name ends with the suffix, in group order, or null
        // if none does.
        foreach (ZopoTico ztico in TinyFacebook.getGroup<ZopoTico>())
        {
            if (ztico.name.EndsWith(nmEndWith)) return ztico;
        }
        return null;
    }

    protected override void evalSanityCheck()
    {
        base.evalSanityCheck();

        // Each null entry appends a failing sanity state of its own.
        foreach (Ticond ticond in onEnterTiconds)
        {
            sanityAppendState("null enter ticond", ticond != null);
        }

        foreach (Ticond ticond in onExitTiconds)
        {
            sanityAppendState("null exit ticond", ticond != null);
        }
    }

    #endregion
}
