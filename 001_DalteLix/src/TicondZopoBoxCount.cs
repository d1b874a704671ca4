/*
 * The condition holds when the comparator accepts the zone portal's presence count. It draws no
 * marker.
 */
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class TicondZopoBoxCount : Ticond
{
    public ZonePortal zopo;

    public NumberComparator comparator;

    protected sealed override bool Satisfied()
    {
        int count = zopo.countPresence();
        return comparator.Compare(count);
    }
}
