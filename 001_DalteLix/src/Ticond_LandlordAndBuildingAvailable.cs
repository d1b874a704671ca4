/*
 * The condition needs three things: the village is focused, a save exists or village construction
 * is unlocked, and at least one known tiny building is still unconstructed.
 */
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class Ticond_LandlordAndBuildingAvailable : Ticond
{
    protected sealed override bool Satisfied()
    {
        if (!MiomesStreamer.isVillageFocused()) return false;

        // This returns false only when there is no save and construction is also locked. Either
        // one alone lets the check go on.
        if (!SaveMgr.HasSave && !GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageConstruction)) return false;


        // check pour le franchissement de palier
        return AnyUnconstructedBuildingForLandlords(false);
    }

    static bool AnyUnconstructedBuildingForLandlords(bool verbose = false)
    {
        if(Encyclopedia.Instance == null) return false;
        foreach(SignatureTiny building in Encyclopedia.Instance.GetSignatures<SignatureTiny>())
        {
            // Signatures without a building are skipped.
            if(building.building == null) continue;
            bool found = Encyclopedia.Instance.Contains(building.building);
            bool constructed = SaveViewEvents.isConstructed(building.building);

            if(verbose)
            {
                Debug.Log("jorvel:" + building.ToString());
                Debug.Log(" > building.found?" + found + " & building.constructed?" + constructed);
            }

            // The first building that is in the encyclopedia but not constructed ends the scan
            // with true.
            if(found && !constructed) return true;
        }

        return false;
    }
}
