/*
 * Describes the farm village object's saved state: a serializable blob holding one cycle counter
 * per grow slot. The blob is created through createBlob and read back through the save property.
 * The class is marked Obsolete, so code that uses it gets a compiler warning.
 */
using System;
using fwp.save;
using UnityEngine;
using UnityEngine.Rendering;

[Obsolete]
public class CareActivity_Farm: VillageCareObject, iTiniesSavable
{
    [Header("Farm Common")]
    [Tooltip("Permet de tester les plantes en late game (elles re-poussent meme apres recolte)")]
    [SerializeField] private bool _debug;
    [Tooltip("Conditions d'unlock pour chaque Batiments de farm")]
    [SerializeField] private DataCondevMajor[] farmingBuildingsUnlocked;
    /// <summary>
    /// Fixes the length of slotCycles, so each save holds nine counters whatever the length of
    /// growSlots.
    /// </summary>
    private const int MAX_SLOTS = 9;

    [Tooltip("Liste de tous les growSlot dispo dans le village")]
    [SerializeField] private OisterGrowSlot[] growSlots;
    private OisterActivityLantern lantern;

    #region SAVE

    /// <summary>
    /// Null when SaveBlob is not a FarmSaveData, because the as cast returns null instead of
    /// throwing.
    /// </summary>
    private FarmSaveData save => SaveBlob as FarmSaveData;

    [Serializable]
    class FarmSaveData: TaveBlobBase
    {
        public int[] slotCycles = new int[MAX_SLOTS];
        public FarmSaveData(fwp.save.iSaveSerializer serializer): base(serializer){}
    }
    public override iTinyBlob createBlob() => new FarmSaveData(this);

    #endregion

    #region UTILS

    protected override string getStamp() => "[Farming] ";
    #endregion
}
