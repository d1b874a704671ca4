/*
 * Static registry and entry point for biome streaming. It holds the active BiomeTravel runs and
 * the BiomeHandle objects, and routes travels, connector streams and unstreams to the right biome.
 * A travel is added before it starts and removed in its completion callback, so the travel count
 * drives IsOverloading and IsAnyStreamActive. Biome handles are created on first lookup through
 * getBiome and removed only when unstreamBiome finishes unloading their miomes. clearBiomes, which
 * each travel runs, locks the loading screen, stops gameplay, recycles factories and unstreams
 * every non-fallback biome in turn.
 */
using Cysharp.Threading.Tasks;
using fwp.industries;
using System;
using System.Collections.Generic;
using DalteLix.Builder;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using fwp.localizator;

//* MiomesStreamer handles stream activity
public static class MiomesStreamer
{
    public const string _regions_path = "/Regions";

    /// <summary>
    /// True with two or more travels at once; BiomeTravel waits while this holds.
    /// </summary>
    public static bool IsOverloading {
        get => travels.Count > 1;
    }
    public static bool IsBusy {
        get => IsAnyBiomeLoading || IsAnyStreamActive;
    }
    /// <summary>
    /// Fallback biomes are ignored, and a biome with no miomes counts as loaded, so neither makes
    /// this true.
    /// </summary>
    public static bool IsAnyBiomeLoading
    {
        get
        {
            foreach (var b in biomes) {
                if (!b.IsFallback) {
                    if (!b.IsLoaded) {
                        return true;
                    }
                }
            }

            return false;
        }
    }
    public static bool IsAnyStreamActive
    {
        get
        {
            return travels.Count > 0;
        }
    }
    //STATE
    static List<BiomeTravel> travels = new List<BiomeTravel>();
    static List<BiomeHandle> biomes = new List<BiomeHandle>();
    public static bool AnyBiomeLoaded {
        get => biomes!=null && biomes.Count>0;
    }

    public static BiomeHandle[] getBiomes()
    {
        return biomes.ToArray();
    }
    //runtime model
    static void travelToBiome(InfoConnector conn )
    {
        BiomeTravel _travel = new BiomeTravel();
        travels.Add(_travel);
        _travel.travelToBiome(conn, () =>
            {
                travels.Remove(_travel);
            }
        );
    }


    /// <summary>
    /// Outside play mode only the active scene name is checked; in play mode the village miome must
    /// be registered in some biome.
    /// </summary>
    public static bool isVillageFocused()
    {
        if (!Application.isPlaying)
        {
            string activeSceneName = SceneManager.GetActiveScene().name;
            return activeSceneName.ToLower().Contains("village");
        }

        if (!AnyBiomeLoaded)
        {
            return false;
        }

        return getMiomeVillage() != null;
    }

    /// <summary>
    /// Exact uid match across all biomes, returning the first hit; unlike getBiome it never creates
    /// a handle and returns null when nothing matches.
    /// </summary>
    public static MiomeHandle getMiome(string miomeName)
    {
        foreach (var biome in biomes) {
            if (biome == null) {
                continue;
            }
            foreach (var miome in biome.miomes) {
                if (miome.compare(miomeName)) {
                    return miome;
                }
            }
        }

        return null;
    }

    public static MiomeHandle getMiomeVillage()
    {
        return getMiome(BiomeHandle._miome_village);
    }
    //methods
    // #CLEARING

    // interrupt flux is primordial to unload cleanly the context
    public static void interruptGameplay()
    {
        //withdraw gameplay cursor on tini
        TinySelector.instance.unqueueActiveTiny();

        //abort timers
        TrackerInactivity.instance?.restartTimer();

        //call respoints for fallback context switch
        var respawnEvent = new PromoteRespawnPointEvent(null);
        Singleton<MessageBroker>.instance.Publish(null, in respawnEvent);

        //uninteractable
        var reactors = UnityEngine.Object.FindObjectsByType<SelectableInputReactor>(FindObjectsSortMode.None);
        // The reactors are disabled, not destroyed; nothing here enables them again.
        for (int i = 0; i < reactors.Length; i++) {
            reactors[i].enabled = false;
        }
    }

    public static async UniTask clearBiomes()
    {

        //warn for unload => avoid tinies taking past & not handled event
        var lck = TinyScreenLoading.lockSet("streaming");

        interruptGameplay();
        FactoryTiny.get().recycleAll();
        FactoryPortable.get().recycleAll();


        // Iterates a copy of the non-fallback biomes because unstreamBiome removes entries from
        // biomes; each one is awaited before the next starts.
        if (biomes.Count>0)
        {
            List<BiomeHandle> _copy = new List<BiomeHandle>();
            foreach (var biome in biomes) {
                if (!biome.IsFallback) {
                    _copy.Add(biome);
                }
            }

            for (int i=0;i<_copy.Count;i++) {
                await unstreamBiome(_copy[i].BiomeUid, true);
            }
        };

        // The loading lock is released only after every biome has been unstreamed.
        TinyScreenLoading.lockRelease(lck);
    }

    public static void unstreamConnector(InfoConnector connector)
    {
        var b = getBiome(connector.Biome);
        if (b == null)
        {
            Debug.LogWarning($"can't unstream {connector.Destination} (no biome {connector.Biome})");
            return;
        }

        b.unstreamMiome(connector);
    }

    /// <summary>
    /// Unloads every miome of the biome, polls until the completion callback clears the flag,
    /// unloads the biome's resource scene, then drops the biome from the list.
    /// </summary>
    public static async UniTask unstreamBiome(string biomeUid, bool gather)
    {
        float tick = Time.time;
        var b = getBiome(biomeUid);

        bool _tokenUnloading = true;
        // The lambda clears the local flag once the last miome is removed, and the WaitUntil below
        // resumes at its next check after that.
        b.unloadAllMiomes(() => _tokenUnloading = false, gather);

        await UniTask.WaitUntil( ()=> _tokenUnloading==false );

        BiomeHandle.checkResources(b);

        biomes.Remove(b);

        TiniesCoreLogs.logTimestamp("unload full context", tick);
    }

    //-#streams

    //HANDLE PROGRESSIVE STREAMING

    public static void streamConnector(InfoConnector connector, Action<MiomeHandle> onStreamed=null)
    {
        var b = getBiome(connector.Biome);
        if ( b == null) {
            Debug.LogError($"cannot stream biome : {connector.Biome} not present in bimi tree");
            onStreamed?.Invoke( null );
            return;
        }

        b.streamDestination(connector.Destination, onStreamed);
    }


    /// <summary>
    /// Linear search by uid; a miss creates and registers a new handle, so lookups also add biomes.
    /// </summary>
    static BiomeHandle getBiome(string biomeUid) //unsafe for parrallel request
    {
        foreach (var handle in biomes)
        {
            if (handle.BiomeUid == biomeUid)
            {
                return handle;
            };
        }
        BiomeHandle result = new BiomeHandle(biomeUid);
        biomes.Add(result);

        return result;
    }

    /// <summary>
    /// Resolves the biome, then the miome, creating either handle if it is absent.
    /// </summary>
    public static MiomeHandle getMiomeHandleByMiomeUid(string muid)
    {
        var bname = MiomeSignature.extractBiomeUid(muid);
        var b = getBiome(bname);
        return b.getMiome(muid);
    }

    public static MiomeHandle getMiomeHandleByOwner(GameObject parent)
    {
        return getMiomeHandleByScene(parent.scene);
    }

    /// <summary>
    /// Both the biome and miome uids come from the scene name, and missing handles are created
    /// along the way.
    /// </summary>
    public static MiomeHandle getMiomeHandleByScene(Scene miomeScene)
    {
        var bname = MiomeSignature.extractBiomeUid(miomeScene.name);
        var muid = MiomeSignature.extractBiomeMiomeUid(miomeScene.name);
        var b = getBiome(bname);
        return b.getMiome(muid);
    }

    /// <summary>
    /// Lists the travel count and the messages of busy travels, then each biome with one line per
    /// miome.
    /// </summary>
    public static string stringify()
    {
        string information = string.Empty;

        //show travels
        if (travels.Count>0) {
            information += Environment.NewLine;
            information += $"streams x{travels.Count}";
            if (IsAnyStreamActive) {
                information += $" BUZZ";
            }
            foreach (var travel in travels) {
                if (travel.isBusy()) {
                    information += Environment.NewLine;
                    information += travel.stringifyBeeState();
                }
            }
        }


        if (biomes.Count > 0)
        {
            information += $"biomes x{biomes.Count}";
            if (IsAnyBiomeLoading) {
                information += " BUZZ";
            }
            foreach (var handle in biomes)
            {
                information += Environment.NewLine;
                information += handle.BiomeUid + "";

                foreach (var miome in handle.miomes)
                {
                    information += Environment.NewLine + " L " + miome.stringify();
                }
            };
        }

        return information;
    }
    //debug
    //(helps to pick up miome when trying to debug)
    public static void debugTravelToMiome(string miome, string arrival="")
    {
        InfoConnector conn= null;
        if (string.IsNullOrEmpty(arrival))
        {
            conn = new InfoConnector();
        }
        else
        {
            conn = new InfoConnectorArrival()
            {
                arrival = arrival
            };
        }
        conn.setupMiomeSignature(miome);
        travelToBiome(conn);
    }

    public static void travelToMiome(InfoConnector conn)
    {
        travelToBiome(conn);
    }
    public static void travelToArrival(InfoConnectorArrival arr)
    {
        travelToBiome(arr);
    }
    //backward compat

    public static void travelToVillage()
    {
        InfoConnector conn = new InfoConnector();
        conn.setupMiomeSignature(BiomeHandle._miome_village);
        travelToBiome(conn);
    }
}
