/*
 * Static helpers that read and change game-specific values stored in the active save. Unlock flags
 * are read from and set on the global gameplay and village feature sets. Discovering a biome
 * writes to the fog data and also reveals it on the map. Landlord and building counts come from
 * live buildings when the village is focused, and from the construction blob in the save
 * otherwise. Post offices are looked up in the active save and created there on first request. The
 * only shared field is the populous flag read by the lantern threshold.
 */
using System;
using System.Linq;
using fwp.save;
using DalteLix.Map;
using UnityEngine;

#nullable enable

/// <summary>
/// saveview holds tini specific values found within the save
/// and also provides shortcuts to common gets/sets
/// 
/// unlocks & powers
/// counts (tiles, landlords, buildings)
/// 
/// retrieving sub blobs : post offices & construction blob
/// </summary>
public static class SaveViewEvents {


    /// <summary>
    /// When true, LanternThresholdCount adds the eye count to the landlord count; when false, only
    /// landlords with a building are counted.
    /// </summary>
    static readonly bool count_include_populous;


    #region views : unlocks


    public static bool ReturnToVillageUnlocked => GlobalGameplayFeatures.Instance.featsExplo
    .isUnlock(GameplayFeatureExplo.returnToVillage);

    /// <summary>
    /// The static demo feature flag is checked before the saved unlock. While the flag is off,
    /// every read logs a warning and returns false, whatever the save holds.
    /// </summary>
    public static bool IsMoodUnlocked {
        get {
            if(!TiniesStatics.FeatureDecoratorMood) {
                Debug.LogWarning($"[DEMO] mood is DISABLED");
                return false;
            }

            return GlobalVillageFeatures.Instance.featsVillage
            .isUnlock(GameplayFeatureVillage.villageMood);
        }
    }

    public static bool IsConstructionUnlocked => GlobalVillageFeatures.Instance.featsVillage
    .isUnlock(GameplayFeatureVillage.villageConstruction);

    /// <summary>
    /// Metro availability depends only on the encyclopedia, not on any feature unlock flag.
    /// </summary>
    public static bool IsMetroAvailable => HasDiscoveredAnyVanguardia;

    /// <summary>
    /// At least one signature is needed, so a single discovered entry opens the
    /// metro.
    /// </summary>
    private static bool HasDiscoveredAnyVanguardia => Encyclopedia.Instance
    .Count<SignatureVanguardia>() > 0;

    /// <summary>
    /// True once the lantern's current step reaches the number of unlock steps: with 4 steps, step
    /// 4 or more gives true and step 3 gives false.
    /// </summary>
    public static bool LanternAllSent => (OisterActivityLantern.CurrentStep >=
    (uint)GuardianData.getLanternRules().unlockSteps.Length);

    /// <summary>
    /// landlords with a building
    /// + the eye count when populous is included
    /// </summary>
    public static uint LanternThresholdCount {
        // Both counts are computed on every read, even when the eye count is not added.
        get {
            uint base_count = CountLandlordsWithBuilding();
            uint eye_count = CountOisif();

            // Example: 3 landlords with a building and 5 eyes give 8 when the flag is set, and 3
            // when it is not.
            if(count_include_populous) {
                return base_count + eye_count;
            }

            return base_count;
        }
    }

    public static void unlockCare() {
        GlobalVillageFeatures.Instance.featsVillage
        .unlock(GameplayFeatureVillage.villageCare);
    }

    public static bool HasAccessToExploration => GlobalGameplayFeatures.Instance.featsExplo
    .isUnlock(GameplayFeatureExplo.returnToExplo);

    /// <summary>
    /// Reads the same returnToVillage flag as ReturnToVillageUnlocked, inverted, so the prologue
    /// lasts until the return to the village is unlocked.
    /// </summary>
    public static bool IsPlayingPrologue() {
        return !GlobalGameplayFeatures.Instance.featsExplo
        .isUnlock(GameplayFeatureExplo.returnToVillage);
    }

    #endregion

    #region views : discover


    /// <summary>
    /// Converts the audio biome enum and forwards it to the TinyBiome overload, which ignores a
    /// conversion that yields none.
    /// </summary>
    public static void discoverBiome(SdStatics.FMODBiome biome) {
        discoverBiome(SdStatics.convert(biome));
    }

    public static void discoverBiome(TinyBiome biome) {
        // The none value is dropped before logging, so neither the fog data nor the map is
        // touched.
        if(biome == TinyBiome.none) {
            return;
        }

        Terbosity.flow("discover", "biome:" + biome.ToString());
        {
            // The fog unlock persists the discovery in the save, and the map reveal uses the
            // enum's name as its key string.
            MapFogSerializor.Instance.biomeDiscovered.unlock(biome);
            Map.instance.RevealBiome(biome.ToString());
        }
    }


    public static bool HasDiscoveredBiome(TinyBiome b) {
        return MapFogSerializor.Instance.biomeDiscovered.isUnlock(b);
    }

    #endregion


    #region unlocks : powers




    /// <summary>
    /// Base and upgraded powers live in two separate feature sets; unlocking the upgrade does not
    /// set the base flag.
    /// </summary>
    public static bool isPowerUnlocked(GameplayFeaturePower pwr)
    => GlobalGameplayFeatures.Instance.featsJobs.isUnlock(pwr);



    public static bool isPowerV2Unlocked(GameplayFeaturePower power)
    => GlobalGameplayFeatures.Instance.featsJobsUpgraded.isUnlock(power);

    public static void setPowerUnlock(GameplayFeaturePower power) {
        GlobalGameplayFeatures.Instance.featsJobs.unlock(power);

        Terbosity.flow("unlock", "pwr v1:" + power.ToString());
    }

    public static void setPowerUpgUnlock(GameplayFeaturePower power) {
        GlobalGameplayFeatures.Instance.featsJobsUpgraded.unlock(power);

        Terbosity.flow("unlock", "pwr v2:" + power.ToString());
    }

    #endregion

    #region unlocks : storymaps

    /// <summary>
    /// Returns at once when the map is already unlocked, so the cairn area, the discovery solve and
    /// the village biome reveal run only once per save.
    /// </summary>
    public static void doUnlockMap() {
        if(GlobalGameplayFeatures.Instance.featsExplo
        .isUnlock(GameplayFeatureExplo.map)) {
            return;
        }

        // The flag is set first, then the common village cairn area is collected and discoveries
        // are solved, and the village biome is discovered last.
        GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.map);
        GlobalCartographer.Instance.CollectedCairnArea("village_common");
        GlobalCartographer.Instance.CartoSolveNewDiscoveries();
        discoverBiome(TinyBiome.village);

        return;
    }

    #endregion

    #region views : metrics
    /// <summary>
    /// total eyeballs in the game [active&asleep]
    /// 
    /// naming this : CountPopulation should be used in terms of
    /// "how many possible predators you can access for population"
    /// where Oisif* was only the eye count.
    /// </summary>
    public static uint CountOisif() => OisterActivityLantern.GetOisifCount();

    /// <summary>
    /// Sum of eyes and landlords present in the encyclopedia: 5 eyes and 3 known landlords give 8.
    /// </summary>
    public static uint CountPopulationGiga() {
        uint oisif = SaveViewEvents.CountOisif();
        uint pop = CountPossibleLandlords();

        return oisif + pop;
    }

    /// <summary>
    /// Same landlord count as the population total, plus the lantern's panel eye count for the
    /// given step.
    /// </summary>
    public static uint CountOisifPanel(uint step)
    => CountPossibleLandlords() + OisterActivityLantern.CountOisifPanel(step);

    /// <summary>
    /// Returns 0 with a warning when the encyclopedia is not loaded.
    /// </summary>
    public static uint CountPossibleLandlords() {

        Encyclopedia L = Encyclopedia.Instance;
        if(L == null) {
            Debug.LogWarning("can't solve landlords count when encyclopedia is not loaded");
            return 0;
        }

       // Walks every landlord page in the game data and counts only SignatureTiny pages that the
       // player's encyclopedia contains; other page types are skipped.
       DataSignature[] pages = GuardianData.getLandlords().Pages;
        uint count = 0;

        foreach(var page in pages) {
            if(page is not SignatureTiny tin) continue;

            if(L.Contains(tin)) count++;
        }

        return count;
    }

    /// <summary>
    /// Counts every landlord page in the game data, whatever its type and whether or not it was
    /// discovered.
    /// </summary>
    public static uint CountGameMaxLandlords() {
        var pages = GuardianData.getLandlords().Pages;
        return (uint)pages.Length;
    }

    /// <summary>
    /// Landlords are retrieved through building definitions (their.landlord.signature property)
    /// </summary>
    public static uint CountAbsoluteMaxLandlordsFromBuildingsSignatures() {
        // Without game data or a building book, an error is logged and 0 is returned.
        if(GuardianData.Instance == null) {
            Debug.LogError("no guardian");
            return 0;
        }

        BookEncyclopedia buildingBook = GuardianData.Instance.library.getBookByMeta(MetaType.building);
        if(buildingBook == null) {
            Debug.LogError("no building book ?"); return 0;
        }

        uint landlordsOfAllBuildings = 0;
        // Counts building pages whose landlord reference is set, so a landlord shared by two
        // buildings is counted twice.
        foreach(var page in buildingBook.Pages) {
            if(page is not SignatureBuilding sBui) continue;

            if(sBui.landlord != null) landlordsOfAllBuildings++;
        }

        return landlordsOfAllBuildings;
    }

    /// <summary>
    /// Counts landlord pages whose building isConstructed reports as not built; that check uses
    /// live buildings first and then the save blob.
    /// </summary>
    public static uint CountGameLandlordHomeless() {
        uint count = 0;

        var landlords = GuardianData.getLandlords().Pages;
        foreach(var p in landlords) {
            SignatureTiny tiny = p as SignatureTiny;
            if(!isConstructed(tiny.building)) count++;
        }

        return count;
    }

    /// <summary>
    /// doesn't update until materialisation
    /// </summary>
    public static uint CountLandlordsWithBuilding() {

        uint LandlordCount = 0;

        // A focused village has live building objects, so buildings whose activity knows its
        // landlord are counted directly. Elsewhere the save's construction blob answers, which is
        // why the count lags until buildings materialise.
        if(MiomesStreamer.isVillageFocused()) {

            foreach(var ob in TinyFacebook.getGroup<OisterBuilding>()) {
                if(ob == null) continue;
                if(ob.activity == null) continue;

                if(ob.activity.KnownLandlord) LandlordCount++;
            }
        } else {
            var snap = getConstructionBlob();
            if(snap == null) {
                // A save without a construction blob counts as zero landlords.
                return 0;
            }

            LandlordCount = snap.CountBuildingAndLandlord();
        }

        return LandlordCount;
    }


    /// <summary>
    /// Same live-or-save split as the landlord count: materialized live buildings in the village,
    /// the blob's constructed count elsewhere, and 0 without a blob.
    /// </summary>
    public static int GetConstructedBuildingsCount() {
        if(MiomesStreamer.isVillageFocused()) {
            int i = 0;
            foreach(var ob in TinyFacebook.getGroup<OisterBuilding>()) {
                if(ob == null) continue;

                if(ob.isMaterialized()) i++;
            }

            return i;
        } else {
            var snap = getConstructionBlob();
            if(snap == null) {
                return 0;
            }

            return snap.CountConstructedBuilding();
        }
    }

    /// <summary>
    /// uses either ...
    /// 
    /// - live buildings when playing
    /// - construct blob in save
    /// </summary>
    public static bool isConstructed(SignatureBuildable signBuild) {
        // Live buildings are consulted only in play mode and match by signature; a match counts
        // only once materialized.
        if(Application.isPlaying) {
            var group = TinyFacebook.getGroup<OisterBuilding>();

            if(group != null && group.Count > 0) {

                foreach(OisterBuilding building in group) {
                    if(building == null) continue;

                    if(!building.isMaterialized()) continue;

                    if(building.signature.compare(signBuild)) return true;
                }
            }
        }

        // Reached in the editor, or when no live materialized building matched; the save blob is
        // then searched by the buildable's IdentitySub, so a live building that is not yet
        // materialized can still count as constructed from the save.
        ConstructionManagerSaveData construct_blob = getConstructionBlob();
        if(construct_blob == null) return false;

        if(construct_blob.HasBuildable(signBuild.IdentitySub)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns null when the active save holds no construction blob, and callers here treat that as
    /// nothing built.
    /// </summary>
    public static ConstructionManagerSaveData? getConstructionBlob() => SaveMgr.SaveActive
    .getBlob<ConstructionManagerSaveData>();

    /// <summary>
    /// Requires three things in order: the building in the encyclopedia, its landlord in the
    /// encyclopedia, and the building constructed.
    /// </summary>
    public static bool HasLandlord(SignatureBuilding sBuilding) {
        if(!Encyclopedia.Instance.Contains(sBuilding)) {
            return false;
        }

        if(!Encyclopedia.Instance.Contains(sBuilding.landlord)) {
            return false;
        }

        /// must be built it seems
        if(!isConstructed(sBuilding)) {
            return false;
        }

        return true;
    }

    #endregion

    #region views : posts


    /// <summary>
    /// from fsms calls
    /// </summary>
    public static PostOffice PostFsms => fetchPost("PO&fsms");

    /// <summary>
    /// from the globals callss
    /// </summary>
    public static PostOffice PostGlobals => fetchPost("PO&globals");


    /// <summary>
    ///  villager chats / narrative dialogs called by the dialog fsm
    /// </summary>
    public static PostOffice PostDialogs => fetchPost("PO&dialogs");

    /// <summary>
    ///  villager dialogs only called from the villager fsm
    /// </summary>
    public static PostOffice PostVillage => fetchPost("PO&village_common");
    public static PostOffice PostCine => fetchPost("PO&cine");


    /// <summary>
    /// Returns null without a save. An empty uid falls back to the globals office, and the uid is
    /// passed through filterUid before the lookup.
    /// </summary>
    private static PostOffice? getCouplePost(string uid, SaveDispatcher? state = null) {
        if(!SaveMgr.HasSave) {
            return null;
        }

        if(string.IsNullOrEmpty(uid)) {
            uid = "PO&globals";
        }


        return SaveMgr.SaveActive.getCoupleInstance<PostOffice>(PostOffice.filterUid(uid));
    }

    /// <summary>
    /// Creates the office on demand: when none exists for the uid, a new one is built from the raw
    /// uid and injected into the active save, so later calls find it. Returns null only when there
    /// is no save.
    /// </summary>
    public static PostOffice? fetchPost(string poUID) {
        if(!SaveMgr.HasSave) {
            return null;
        }

        var post = getCouplePost(poUID, null);
        if(post == null) {
            post = new(poUID);
            SaveMgr.SaveActive.injectBlob(post);
        }

        return post;
    }

    /// <summary>
    /// Null without a save; otherwise returns every PostOffice instance the active save holds.
    /// </summary>
    public static PostOffice[]? fetchPosts() {
        if(!SaveMgr.HasSave) {
            return null;
        }

        return SaveMgr.SaveActive.getCoupleInstances<PostOffice>().ToArray();
    }

    /// <summary>
    /// is there an event letter present in globals pool
    /// </summary>
    public static bool hasEvent(string eventUid) {
        // Globals is checked first, then dialogs. Both go through fetchPost, so asking creates
        // either office in the save if it was missing.
        if(PostGlobals.hasPostcard(eventUid)) {
            return true;
        }

        /// texts concerning narrative content is often in dialogs
        if(PostDialogs.hasPostcard(eventUid)) {
            return true;
        }

        return false;
    }


    #endregion

}
