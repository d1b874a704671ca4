/*
 * The condition holds when the comparator accepts the presence count of its team zone portal. Its
 * marker shows a frame, an icon and the comparator's reference number.
 */
using DalteLix.Singleton;
using UnityEngine;

[System.Serializable]
public class TicondZoneCount : TicondVisual
{
    public ZopoTicoTeam zopo;

    public NumberComparator comparator;

    protected sealed override bool Satisfied()
    {
        return comparator.Compare(zopo.countPresence());
    }

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        return
            builder
            .Init()
                .SetSize(DEFAULT_VISUAL_SIZE)
                .AddFrame()
                .AddIcon("tiny")
                .AddNumber(comparator.reference)
                .Get();
    }
}
