/*
 * Casts the numeric type to PhylaActions and loads the prefab whose uid is that enum member's
 * name.
 */
using fwp.localizator;
using UnityEngine;

public class UiPhylaAction : UiPhyla
{
    public override UiPhyla setupPhyla(uint type)
    {
        PhylaActions action = (PhylaActions)type;

        return fetchCopy(action.ToString());
    }
}
