/*
 * Condition met when the selected brain's circus proxy exists and is in a tight formation.
 */
using UnityEngine;
using DalteLix.Tico;

public class TicondTightFormation : Ticond
{
    public BrainSelector formationOf;
    protected override bool Satisfied()
    {
        var group = formationOf.Get()?.GetConcreteCapacityOfType<KappaCircusProxy>();
        return group != null && group.IsInFormation<TightFormation>();
    }
}
