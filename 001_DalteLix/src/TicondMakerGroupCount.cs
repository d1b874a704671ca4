/*
 * Builds a condition comparing the count of brains matched by groupOf with reference. The
 * condition is created on first entry only, so reference is read once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DalteLix.Tico;

[ActionCategory("Ticond Maker")]
public class TicondMakerGroupCount : FsmStateTicondAction
{
    public BrainSelector groupOf;
    public NumberComparator.Operator comparisonOperator;
    public FsmFloat reference;

    protected override Ticond CreateTicond()
    {
        return new TicondGroupCount()
        {
            groupOf = groupOf,
            comparator = new NumberComparator() {comparisonOperator = comparisonOperator, reference = reference.Value }
        };
    }
}
