/*
 * One mood zone with three ornament lists: garlands, lamps and mobiles. It shows those ornaments
 * from saved flag sets and handles ghost previews. The ornament at list index i maps to the flag 1
 * << (i + 1). Placed state lives in the VillageMoods save blob, reached through the construction
 * manager singleton, in the slot named by Index. UpdateOrnamentVisual writes the flags and then
 * applies them. PreviewGhostOrnament remembers the last previewed type and index, so moving to
 * another item hides the previous ghost unless that ornament is placed. ClearZoneGhostPreview
 * hides every ghost that is not placed.
 */
using System;
using UnityEngine.U2D;
using UnityEngine;


/// <summary>
/// key component of Tinies world that holds
/// - "unlocking" functions
/// </summary>
public class VillageZoneMood : VillageZoneAtom
{
    [Space]
    [SerializeField, Localization(TiniesLanguages.SheetIdentity.ui)]
    private string zone_localization_uid;

    #region class_varaible
    [Header("Ornament Visuals")]
    [SerializeField] private Transform  ornamentsSetup_zone;

    [SerializeField, ReadOnly] 
    private Transform               garlands_parent;
    [SerializeField] private MoodOrnamentItem[] garlands;

    [SerializeField, ReadOnly] 
    private Transform               lamps_parent;
    [SerializeField] private MoodOrnamentItem[] lamps;

    [SerializeField, ReadOnly] 
    private Transform               mobiles_parent;
    [SerializeField] private MoodOrnamentItem[] mobiles;

    #region preview_class_varaible
    /// <summary>
    /// The pair (none, -1) marks the state with no active preview.
    /// </summary>
    private (SignatureOrnament.OrnamentType, int) lastPreviewed = (SignatureOrnament.OrnamentType.none, -1);
    #endregion
    #endregion


    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.Construction;
    }

    /// <summary>
    /// The object name must hold an integer after its first "-". For example, "zone-3" gives 3. A
    /// name without a dash or a number throws.
    /// </summary>
    public int Index { get => int.Parse(name.Split("-")[1]); }
    public string UiName => zone_localization_uid;

    public override bool IsUnlocked() => true;

    /// <summary>
    /// The entry is looked up again on every access and needs the construction manager, its
    /// zones_moods and a save blob to exist.
    /// </summary>
    public VillageMoods.ZoneOrnamentsSaveData                Ornements => TiniesConstructionManager.instance.zones_moods.Save.extractZoneData(this);

    private bool IsPreviewValid
    {
        get
        {
            // Any type that orders at or below none counts as no preview.
            if (lastPreviewed.Item1 <= SignatureOrnament.OrnamentType.none) return false;
            if (lastPreviewed.Item2 < 0) return false;
            return true;
        }
    }

    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);
        if (ornamentsSetup_zone != null)
        {
            // The child order is fixed: child 0 holds garlands, child 1 holds lamps and child 2
            // holds mobiles.
            garlands_parent = ornamentsSetup_zone.GetChild(0);
            lamps_parent    = ornamentsSetup_zone.GetChild(1);
            mobiles_parent  = ornamentsSetup_zone.GetChild(2);
        }

        if (garlands_parent != null)
        {
            // A list is gathered only while it is null, so an assigned list is kept. Inactive
            // children are included.
            if (garlands == null) { garlands = garlands_parent.GetComponentsInChildren<MoodOrnamentItem>(true); }
            if (lamps == null) { lamps = lamps_parent.GetComponentsInChildren<MoodOrnamentItem>(true); }
            if (mobiles == null) { mobiles = mobiles_parent.GetComponentsInChildren<MoodOrnamentItem>(true); }
        }
    }

    public void UpdateOrnamentVisual(SignatureOrnament.OrnamentType otype, VillageOrnement ornementsFlags)
    {
        // The entry is a class instance, so the assignments below change the save blob directly.
        var zOrn = Ornements;

        switch (otype)
        {
            case SignatureOrnament.OrnamentType.garlands:
                zOrn.garlands = ornementsFlags; break;
            case SignatureOrnament.OrnamentType.lamps: 
                zOrn.lamps = ornementsFlags; break;
            case SignatureOrnament.OrnamentType.mobiles: 
                zOrn.mobiles = ornementsFlags; break;
        }
        ActivateOrnaments(otype, ornementsFlags);
    }

    public void ActivateOrnaments(SignatureOrnament.OrnamentType ot, VillageOrnement flags)
    {
        var ornements = GetOrnamentsOfType(ot);
        for (int i = 0; i < ornements.Length; i++)
        {
            // For example, i = 0 checks the flag 2 and i = 1 checks the flag 4.
            var o = (VillageOrnement)(1 << i+1);
            var orn = ornements[i];
            var showOrnement = flags.HasFlag(o);
            orn.Place(showOrnement);
        }
    }

    public void PreviewGhostOrnament(SignatureOrnament.OrnamentType otype, int itemIndex)
    {
        var ornements = GetOrnamentsOfType(otype);
        // A negative index passes this check and means no new ghost. Passing -1 therefore stops
        // the previous preview and leaves tracking invalid.
        if(itemIndex >= ornements.Length)
        {
            Debug.LogError($"index oob orns:{otype} ?");
            return;
        }

        // stop any previous preview
        if (IsPreviewValid)
        {
            // Previewing the same item again skips the stop, so its ghost keeps running.
            var lastPreviewIsDifferent = lastPreviewed.Item1 != otype || lastPreviewed.Item2 != itemIndex;
            if (lastPreviewIsDifferent)
            {
                // A previous ghost whose ornament is placed stays visible. Only an unplaced ghost
                // is stopped.
                var mustStop = !Ornements.IsPlaced(lastPreviewed.Item1, lastPreviewed.Item2);
                if (mustStop)
                {
                    var od = GetOrnement(lastPreviewed.Item1, lastPreviewed.Item2);
                    Debug.Log($"preview.stop: {od}", od);
                    od.PreviewStop();
                }
            }
        }

        var og = (MoodOrnamentItem)null;
        if(itemIndex>-1)
        {
            og = ornements[itemIndex];
        }

        // start preview
        if (og != null)
        {
            var vo = (VillageOrnement)(1 << itemIndex + 1);
            var ornIsUnlock = GlobalVillageFeatures.Instance.ornements.isUnlock(vo);
            var ornIsPlaced = Ornements.IsPlaced(otype, vo);
            // A ghost appears only for an ornament that is unlocked village-wide and not yet
            // placed in this zone.
            if (ornIsUnlock && !ornIsPlaced)
            {
                og.PreviewStart();
            }
        }

        // The pair is recorded even when no ghost was shown, so the next call still compares
        // against it.
        lastPreviewed = (otype, itemIndex);
    }

    public void ClearZoneGhostPreview(SignatureOrnament.OrnamentType ot = SignatureOrnament.OrnamentType.none)
    {
        // Passing none, or any type ordered at or below it, clears all three lists.
        if (ot <= SignatureOrnament.OrnamentType.none)
        {
            ClearPreviewOfType(SignatureOrnament.OrnamentType.garlands);
            ClearPreviewOfType(SignatureOrnament.OrnamentType.lamps);
            ClearPreviewOfType(SignatureOrnament.OrnamentType.mobiles);
            return;
        }
        ClearPreviewOfType(ot);
    }

    /// <summary>
    /// clear preview ghosts only if they are not already placed
    /// </summary>
    private void ClearPreviewOfType(SignatureOrnament.OrnamentType ot)
    {
        var ornements = GetOrnamentsOfType(ot);
        for (int i = 0; i < ornements.Length; i++)
        {
            var o = (VillageOrnement)(1 << i + 1);
            var showOrnement = Ornements.IsPlaced(ot, o);
            // Only unplaced ornaments are dematerialized, and placed ones stay visible.
            if(!showOrnement)
                ornements[i].PreviewStop();
        }
    }

    /// <summary>
    /// The index is not range-checked here, so callers must pass a valid one.
    /// </summary>
    private MoodOrnamentItem GetOrnement(SignatureOrnament.OrnamentType ot, int itemIndex) => GetOrnamentsOfType(ot)[itemIndex];
    private MoodOrnamentItem[] GetOrnamentsOfType(SignatureOrnament.OrnamentType ot)
    {
        switch (ot)
        {
            case SignatureOrnament.OrnamentType.garlands: return garlands;
            case SignatureOrnament.OrnamentType.lamps: return lamps;
            case SignatureOrnament.OrnamentType.mobiles: return mobiles;
        }
        // An unlisted type logs an error and returns null.
        Debug.LogError($"can't return ornaments of : {ot}", this);
        return null;
    }

    protected override string getStamp()
    {
        return $"[Mood] ";
    }
}
