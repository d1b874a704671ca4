/*
 * Runs one travel to a biome as an async sequence and reports each step through a busy message
 * that MiomesStreamer.stringify shows. It registers with Buzz, opens a "travel" HeavyMgr section
 * and waits while the streamer is overloaded. It then covers the screen, flags and saves the
 * travel, clears the current biomes, and starts the destination unless village animatics take
 * over. The caller's callback runs last, after Buzz and HeavyMgr are closed.
 */
using Cysharp.Threading.Tasks;
using fwp.buzz;
using System;
using DalteLix.Phyla;
using UnityEngine;

public class BiomeTravel : iBeeDyn
{
    string busyState = string.Empty;
    public bool isBusy()
    {
        // Busy means a non-empty message; clearBuzz resets it to empty.
        return busyState.Length > 0;
    }
    public string stringifyBeeState()
    {
        return busyState;
    }
    public void clearBuzz()
    {
        setBuzz(string.Empty);
    }
    public void setBuzz(string msg)
    {
        busyState = msg;
    }

    /// <summary>
    /// async void: callers cannot await it, so completion is signalled only through onCompletion,
    /// which MiomesStreamer uses to drop this travel from its list.
    /// </summary>
    public async void travelToBiome(InfoConnector conn, Action onCompletion)
    {
        Buzz.instance.sub(this);
        HeavyMgr.Instance.Begin("travel", $"toBiome:{conn}");

        //wait for other active travels before going on
        while (MiomesStreamer.IsOverloading) {
            await UniTask.Delay(30);
        }

        await UniTask.DelayFrame(5);

        FmodWrapper.Wrapper.StopAllEventsInBusByName("SFX/SFX_INGAME");
        if (!conn.IsVillage) {
            FmodWrapper.Wrapper.Biomes.onEnterBiome(conn);
        }
        FmodWrapper.Wrapper.SetGlobalParameter("biome_change_by_foot", 0f);

        // Order matters: the fade covers the screen before the save and before the current biomes
        // are cleared.
        await prepIngameToTravel();

        await prepSaveToTravel(conn);

        await clearContextBeforeTravel();

        //if conn is village and some animatics are played, startup is left to the animatics
        if (!(conn.IsVillage && GuardianData.Instance.animatics.checkForAnimatics())) {
            setBuzz($"prep.biome.startup : {conn.stringify()}");
            var startup = BiomeStartup.callStartup(conn);
            await UniTask.WaitUntil( ()=> startup == null );
        }

        //bonhomme in radio mode
        GlobalTeamExplo.Instance?.featureTraveling.signalIntentionCompletion();

        clearBuzz();
        Buzz.instance.unsub(this);
        HeavyMgr.Instance.End("travel");
        onCompletion?.Invoke();
    }

    async UniTask prepIngameToTravel()
    {
        setBuzz("prep.travel.ingame..");

        setBuzz("prep.travel.fade.cover..");
        await CircleFadeTransition.instance.asyncFadeToSelection(false);

        TinySelector.instance?.deselectTinies();
    }
    async UniTask prepSaveToTravel(InfoConnector conn)
    {
        setBuzz($"prep.travel.flag: {conn.stringify()}");
        GlobalSpawn.Instance.flagTravel(conn);
        setBuzz("prep.travel.save..");
        await SaveMgr.saveTravel();
    }

    async UniTask clearContextBeforeTravel()
    {
        setBuzz("prep.travel.clean..");
        DalteLix.Phyla.Phyla.RecycleAll();
        setBuzz("prep.travel.clear biomes..");
        await MiomesStreamer.clearBiomes();
    }

    /// <summary>
    /// Only unsubscribes from Buzz; the HeavyMgr section is closed only at the end of
    /// travelToBiome.
    /// </summary>
    public void dispose()
    {
        Buzz.instance.unsub(this);
    }

}
