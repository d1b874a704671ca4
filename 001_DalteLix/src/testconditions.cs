/*
 * A touchable that toggles a solving mode on interaction. The first time its conditions evaluate
 * true while solving, it runs all its outputs once and stays solved.
 */
using DalteLix.Tico;
using UnityEngine;

public class TestConditions : OisterTouchable
{
    [Header("in")]
    public TicondsWrapper conditions;
    [Header("outs")]
    [SerializeReference, SubclassSelector]
    public Ticout[] ticouts;
    bool solving = false;
    bool solved = false;

    protected override void setupInternal()
    {
        base.setupInternal();

        // ensure all conds are up so nothing is found before
        conditions.reset();
    }

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        // Each interaction flips solving mode; while solving it cannot be found, starting resets
        // the conditions and stopping shows them all.
        solving = !solving;
        SetFindable(!solving);

        if (solving)
        {
            conditions.reset();
        }
        else
        {
            conditions.showAll();
        }
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();

        // Conditions are evaluated every update while solving; after the first success the solved
        // flag blocks any further triggering.
        if (solving && !solved && conditions.eval())
        {
            trigger();
            solving = false;
            solved = true;
        }
    }

    private void trigger()
    {
        // Outputs run in array order.
        for (int i = 0; i < ticouts.Length; i++)
        {
            ticouts[i].Execute();
        }
    }

}
