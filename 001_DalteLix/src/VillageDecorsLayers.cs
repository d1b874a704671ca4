/*
 * Shows background decor groups and overlay effects in step with the village happiness level.
 * InitializeVisuals hides everything, waits briefly, then reveals what the current level allows.
 * IncreaseVisuals only reveals more and never hides, which suits level ups. Both run as coroutines
 * and do nothing when the opt-out flag is set, which is the default, or when the village has no
 * care.
 */
using System.Collections;
using UnityEngine;


public class VillageDecorsLayers : TiniesVillageObject
{
    [SerializeField] private bool notForDemoGamescom = true;

    [SerializeField] bool isHardlock;
    /// <summary>
    /// Reading HardLock recomputes it from IsVillageCarePresent and stores the result in
    /// isHardlock, so the serialized field mirrors the last read.
    /// </summary>
    public bool HardLock => isHardlock = !IsVillageCarePresent;

    [Tooltip("Liste des Scripts sur les Elements du decors. Sers à lancer les Anims")]
    [SerializeField] private DecorLayerGroup[] layerGroups; 
    [Tooltip("Liste des FX à activer ?")]
    [SerializeField] private GameObject[] overlayObjs;
 

    public void InitializeVisuals(int currentHapinessLvl)
    {
        if (notForDemoGamescom || HardLock) return;

        StartCoroutine(InitializeVisuals_routine(currentHapinessLvl));     
    }

    IEnumerator InitializeVisuals_routine(int currentHapinessLvl)
    {
        yield return HideAllLayers();

        yield return IncreaseVisuals_routine(currentHapinessLvl);
    }

    IEnumerator HideAllLayers()
    {
        foreach(var group in layerGroups)
        {
            if (group)
                group.HideGroup();
        }

        foreach(var overlay in overlayObjs)
        {
            if (overlay)
                overlay.SetActive(false);
        }

        // The short pause separates the hide pass from the reveal pass that follows.
        yield return new WaitForSeconds(0.1f);
    }

    IEnumerator ShowLayersByHappiness(int currentHapinessLvl)
    {
        for (int i = 0 ; i < layerGroups.Length ; i++)
        {
            // Group i is shown once level - 1 > i. For example, level 1 shows none and level 3
            // shows groups 0 and 1. Groups that are already active are not shown again.
            if(layerGroups[i] != null && currentHapinessLvl - 1 > i && !layerGroups[i].IsActiv)
            {
                layerGroups[i].ShowGroup();
            }
        }

        yield return null;
    }

    IEnumerator ShowFxByHappiness(int currentHapinessLvl)
    {
        if (overlayObjs != null)
        {
            for (int i = 0 ; i < overlayObjs.Length ; i++)
            {
                // Overlays follow the same rule as the layer groups but have no active check, so
                // SetActive(true) is repeated on overlays that are already shown.
                if(overlayObjs[i] != null && currentHapinessLvl - 1 > i)
                {
                    overlayObjs[i].SetActive(true);
                }
            }
        }

        yield return null;
    }

    public void IncreaseVisuals(int currentHapinessLvl)
    {
        if (notForDemoGamescom || HardLock) return;

        StartCoroutine(IncreaseVisuals_routine(currentHapinessLvl));     
    }

    IEnumerator IncreaseVisuals_routine(int currentHapinessLvl)
    {
        // show layers
        yield return ShowLayersByHappiness(currentHapinessLvl);

        // show fx
        yield return ShowFxByHappiness(currentHapinessLvl);
    }

    protected override string getStamp()
    {
        return "[Village DecorsLayers] ";
    }

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.care);
    }

    public override string stringify()
    {
        string str = base.stringify();
        
        if (HardLock)
            str += "\n VILLAGE DECORS LAYERS ARE HARD LOCK";

        return str;
    }
}
