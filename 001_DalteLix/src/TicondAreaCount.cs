/*
 * Area condition that tests the tracked area's contained count with the comparator; the visual
 * shows a framed tiny icon with the comparator's reference number.
 */
using System;
using UnityEngine;

[Serializable]
public class TicondAreaCount : TicondArea
{
    public NumberComparator comparator;

    protected override bool Satisfied(OisterAreaTinyTracker area)
    {
        return comparator.Compare(area.ContainsCount());
    }

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame().AddIcon("tiny").AddNumber(comparator.reference).Get();
    }
}
