/*
 * Condition that tests the member count of the selected brain's circus proxy with the comparator;
 * a missing brain or proxy fails. The visual shows the comparator's reference number.
 */
using System;
using UnityEngine;

[Serializable]
public class TicondGroupCount : TicondVisual {
    public BrainSelector groupOf;
    public NumberComparator comparator;

    protected override bool Satisfied() {
        var group = groupOf.Get()?.GetConcreteCapacityOfType<KappaCircusProxy>();
        return group != null && comparator.Compare( group.Count() );
    }

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame().AddIcon("tiny").AddNumber(comparator.reference).Get();
    }
}
