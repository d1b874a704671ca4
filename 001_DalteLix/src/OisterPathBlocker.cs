/*
 * Blocks a path until a brain with the boomerang-throw capacity and a group of at least minCount
 * interacts; the interaction dematerializes the blocker. A single group-count Ticond is built in
 * GetTiconds, and CustomizeConditionsFor points its selector at each candidate brain.
 */
using UnityEngine;

public class OisterPathBlocker : OisterConditionalTouchable
{
    [SerializeField, Min(1)] private int minCount=1;
    [SerializeField] private Transform conditionPosition;


    private TicondGroupCount ticond;
    protected override DalteLix.Tico.Ticond[] GetTiconds()
    {
        // Kept in a field so CustomizeConditionsFor can set its reference. The reference starts
        // unset here.
        ticond = new TicondGroupCount()
        {
            groupOf = new BrainSelector() { selector = BrainSelector.SelectorType.ByReference },
            comparator = new NumberComparator()
            {
                comparisonOperator = NumberComparator.Operator.GreaterThanOrEqualTo,
                reference = minCount,
            }

        };
        return new TicondGroupCount[] { ticond };
    }

    public override bool IsSatisfiedBy(BrainBase brain)
    {
        bool inherited = base.IsSatisfiedBy(brain);
        if (!inherited)
            return false;
        // Checked only after the inherited condition passes.
        return brain.HasCapacityOfType<KappaToThrowBoomerang2>();
    }

    protected override void CustomizeConditionsFor(BrainBase brain, DalteLix.Tico.Ticond[] ticonds)
    {
        ticond.groupOf.reference = brain;
    }

    public override void StartInteraction(BrainBase brain, string action)
    {
        dematerialize();
    }

}
