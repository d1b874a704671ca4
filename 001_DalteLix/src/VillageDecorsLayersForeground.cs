/*
 * Foreground counterpart of the decor layers. It hides and reveals foreground groups by happiness
 * level, using the same gating and the same level rule. It also drives the distortion speed of the
 * foreground leaf materials, switching between a storm speed and the speed read at startup. It has
 * no overlay effects.
 */
using System.Collections;
using UnityEngine;

public class VillageDecorsLayersForeground : TiniesVillageObject
{
    [SerializeField] private bool notForDemoGamescom = true;

    [SerializeField] bool isHardlock;
    /// <summary>
    /// Reading HardLock refreshes isHardlock from IsVillageCarePresent.
    /// </summary>
    public bool HardLock => isHardlock = !IsVillageCarePresent;

    [Header("Leaves")]
    [Tooltip("Liste des feuilles en foreground")]
    [SerializeField] private SpriteRenderer[] foregroundLeaves; 
    [SerializeField, ReadOnly] private float defaultSpeed = 0.3f;
    [SerializeField] private float stormSpeed = 1f;

    [Tooltip("Liste des Scripts sur les Elements du decors. Sers à lancer les Anims")]
    [SerializeField] private DecorLayerGroup[] layerGroups; 

    protected override void setupLate()
    {
        base.setupLate();
        // The default speed is read from the first leaf's material, so the array must hold at
        // least one renderer. ResetLeavesSpeed restores that value on every leaf.
        defaultSpeed = foregroundLeaves[0].material.GetFloat("_SpeedDistortion");
    }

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

        yield return new WaitForSeconds(0.1f);
    }

    public void IncreaseLeavesSpeed()
    {
        foreach(var renderer in foregroundLeaves)
        {
            // Accessing renderer.material gives each renderer its own material instance, so only
            // these leaves change and the shared asset does not.
            renderer.material.SetFloat("_SpeedDistortion", stormSpeed);
        }
    }

    public void ResetLeavesSpeed()
    {
        foreach(var renderer in foregroundLeaves)
        {
            renderer.material.SetFloat("_SpeedDistortion", defaultSpeed);
        }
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
    }

    IEnumerator ShowLayersByHappiness(int currentHapinessLvl)
    {
        for (int i = 0 ; i < layerGroups.Length ; i++)
        {
            // Group i appears once level - 1 > i. For example, level 4 reveals groups 0 to 2.
            if(layerGroups[i] != null && currentHapinessLvl - 1 > i && !layerGroups[i].IsActiv)
            {
                layerGroups[i].ShowGroup();
            }
        }

        yield return null;
    }
}
