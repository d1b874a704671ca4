/*
 * A cleanable soil spot tied to an aftermath event. After the base clear, a Landslide event with
 * oisifReactToClean set asks its linked landslide minigame to move associedMerlie as a helper.
 */
using UnityEngine;
using CareEvent = VillageEvent;

public class CareActivity_CleanableAftermath : CareActivity_Cleanable
{
    [Header("Aftermath Common")]
    [SerializeField] private CareEvent careEvent;
    [SerializeField] private bool oisifReactToClean;
    [SerializeField] private MerlieToCreate associedMerlie;
    [SerializeField] private OisterMinigameVillageEvent associedEvent;


    public override void ClearSoil()
    {
        base.ClearSoil();
        if (oisifReactToClean && careEvent == CareEvent.Landslide)
        {
            (associedEvent as OisterMinigame_Landslide).MoveMerlieHelper(associedMerlie);
        }
    }
}
