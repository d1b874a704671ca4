/*
 * A village travel panel. A static helper finds the panel among the loaded objects and spawns it,
 * which materializes it, makes it findable and shows its tutorial. Interacting with it opens the
 * metro map from the village. On the first use, while exploration is not yet accessible, it first
 * unlocks the exploration features, the map and care.
 */
using UnityEngine;

public class OisterTravelToExplo : OisterTouchable
{
    [SerializeField]
    private Animator tuto;

    public static void activateVillageTravelPanel()
    {
        // Uses one loaded instance; if none exists it only logs a warning.
        OisterTravelToExplo panel = FindAnyObjectByType<OisterTravelToExplo>();
        if(panel == null)
        {
            Debug.LogWarning("no travel panel present ?");
            return;
        }
        panel.spawn();
    }

    public void spawn()
    {
        if (!isMaterialized()) materialize();
        if (!IsFindable()) SetFindable(true);

        tuto.SetBool("visible",true);
    }

    public override void StartInteraction(BrainBase brain, string action)
    {
        if (SaveViewEvents.HasAccessToExploration == false)
        {
            Terbosity.flow("village.explo.panel", "explo.travel.first time !");
            GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.revive);
            GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.distanceDeath);
            GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.leaveGroup);
            GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.returnToExplo);

            SaveViewEvents.doUnlockMap();
            SaveViewEvents.unlockCare();
        }
        OverlayMapMetro.callFromVillage();

    }

    public override string stringify()
    {
        string status = base.stringify();

        if(SaveViewEvents.IsMetroAvailable)
        {
            status += "\ntravel:metro";
        }
        else
        {
            status += "\ntravel:forest entrance";
        }

        return status;
    }
}
