/*
 * Saves village progress: an ornament mask that is primed and then unlocked, a village feature
 * mask, and two counters. Counter steps mark the active save dirty, and handlers attached in
 * subUnlock do the same when either mask unlocks something. stringify combines this state with
 * live counts from other systems.
 */
using fwp.save;
using System;
using UnityEngine;

[Serializable]
public class GlobalVillageFeatures : GlobalFeature
{
    public EnumFlagPrime<VillageOrnement> ornements = new EnumFlagPrime<VillageOrnement>();
    public EnumFlagUnlock<GameplayFeatureVillage> featsVillage = new EnumFlagUnlock<GameplayFeatureVillage>();

    public uint lanternCount;
    public uint villageTimeCycle;

    public static GlobalVillageFeatures Instance
    {
        get => SaveDispatcher.Fetch<GlobalVillageFeatures>();
    }

    public void incrTimeCycleStep()
    {
        villageTimeCycle++;
        // The null-conditional lets the step count advance with no active save, marking nothing.
        SaveMgr.SaveActive?.setDirty();
    }


    public uint getPopulousCount()
    {
        return OisterActivityLantern.GetOisifCount();
    }

    /// <summary>
    /// dont forget to HardFlush or SupportMoment after that
    /// </summary>
    public int incrLanternStep()
    {
        // Only the counter and the dirty flag change here; the return value is the new count cast
        // to int.
        lanternCount++;
        Terbosity.flow("lantern", "++lantern, new count x" + lanternCount);

        if (!SaveMgr.HasSave)
        {
            Debug.LogWarning(" ??? no save present when incr lantern step");
        }
        else
        {
            SaveMgr.SaveActive.setDirty();
        }


        return (int)lanternCount;
    }



    public override void initMissingData()
    {
        subUnlock();
    }
    public override void resetData()
    {
        featsVillage.reset();
        ornements.reset();
    }
    private void subUnlock()
    {
        // Handlers are attached only while playing, the same condition under which unlock fires
        // onUnlocked.
        if (!Application.isPlaying) return;

        // Subscribing only when no handler exists stops the constructor's call and the
        // post-deserialization call from attaching the handler twice.
        if (ornements.onUnlocked == null) ornements.onUnlocked += ornement => { setDirty("ornements"); };
        if (featsVillage.onUnlocked == null) featsVillage.onUnlocked += feature =>
        {
            Terbosity.flow("feature.unlock", "village:" + feature);
            // Marks dirty with an empty context, unlike ornaments, which pass "ornements".
            setDirty();
        };
    }

    public override string stringify()
    {
        var msg = base.stringify();
        msg += "\n" + featsVillage.stringify();
        msg += "\n" + ornements.stringify();

        msg += "\n lantern launched ? " + lanternCount;
        msg += "\n timeCycle step x ? " + villageTimeCycle;
        msg += "\n populous x ? " + SaveViewEvents.CountPopulationGiga();
        msg += "\n oisifs x ? " + SaveViewEvents.CountOisif();
        msg += "\n lantern pops ? " + OisterActivityLantern.GetOisifCount();
        msg += "\n constructed bats ? " + SaveViewEvents.GetConstructedBuildingsCount();
        msg += "\n lords x ? " + SaveViewEvents.CountPossibleLandlords();
        return msg;
    }


}
