/*
 * Condition met when each required building signature matches some materialized building in the
 * village group. Outside village focus it logs an error and counts as met; an empty building group
 * fails.
 */
using UnityEngine;
using DalteLix.Tico;

[System.Serializable]
public class TicondIsBuildingConstructed : Ticond
{
    public SignatureBuilding[] signatures;

    protected sealed override bool Satisfied()
    {
        if (!MiomesStreamer.isVillageFocused()) {
            Debug.LogError("can't use this ticond outside of village ; need specific implem");
            return true;
        }

        var buildings = TinyFacebook.getGroup<OisterBuilding>();
        if (buildings.Count <= 0)
        {
            Debug.LogWarning("invalid : no building constructed ?");
            return false;
        }
        foreach (var need in signatures)
        {
            var found = false;
            foreach (var building in buildings)
            {
                // Buildings that are not materialized never count as a match.
                if (building.isMaterialized() && building.BuildingSignature.compare(need))
                {
                    found = true;
                }
            }

            if (!found)
            {
                return false;
            }
        }
        return true;
    }
}
