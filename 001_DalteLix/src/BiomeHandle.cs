/*
 * Tracks one biome and the miome handles streamed inside it. A handle is created the first time it
 * is requested and stays in the miomes list until it is unloaded. streamDestination finds or
 * creates the miome handle and loads it. It then makes sure the village or explo resource scene is
 * present before the caller's callback runs. Unloading removes each handle from the list when its
 * unload completes, and an empty list is what signals that a full unload is done.
 */
using fwp.scenes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BiomeHandle : StreamHandle
{
    /// <summary>
    /// The uid that marks the fallback biome; the constructor gives it no profile, so IsFallback is
    /// true.
    /// </summary>
    public const string _biome_fallback = "~";
    public const string _biome_lalaland = "lalaland";
    public const string _biome_village = "village";
    /// <summary>
    /// A miome uid, not a biome uid: MiomesStreamer looks up the village miome by this value.
    /// </summary>
    public const string _miome_village = "village_common";
    public const string _biome_gym = "gyms";

    [NonSerialized]
    public TiniesScenesProfil biomeProfil;

    public List<MiomeHandle> miomes = new List<MiomeHandle>();
    
    //RULES
    public BiomeHandle(string uid) : base(uid)
    {
        if (uid == _biome_fallback) {
            biomeProfil = null;
            return;
        }
        biomeProfil = new TiniesScenesProfil(uid);
    }


    const string resource_village = "resource-village";
    const string resource_explo = "resource-explo";

    /// <summary>
    /// Only scenes whose path contains "/Regions" are checked by name; any other scene counts as
    /// non-miome whatever its name.
    /// </summary>
    public static bool isRegionMiome(Scene scene)
    {
        if (!scene.path.Contains("/Regions")) {
            return false;
        }
        return isRegionMiome(scene.name);
    }
    public static bool isRegionMiome(string context)
    {
        if (string.IsNullOrEmpty(context)) {
            return false;
        }
        // True when the name has at least one underscore: "village_common" splits into two parts
        // and counts, while "village" gives one part and does not.
        return context.Split("_",StringSplitOptions.None).Length>1;
    }
    //MIOMES

    public MiomeHandle getMiome(string uid)
    {
        foreach (var miome in miomes) {
            if (miome.miomeUid == uid) {
                return miome;
            }
        }

        MiomeHandle res = new MiomeHandle(uid);
        miomes.Add(res);
        return res;
    }
    //behaviors
    public void streamDestination(string destination, Action<MiomeHandle> onStreamed = null)
    {
        MiomeHandle handle = getMiome(destination);
        //generic load
        handle.load(
            ( bool success )=> {
                onMiomeStreamed(handle);
                onStreamed?.Invoke(handle);
            }
        );
    }

    /// <summary>
    /// Loads the resource scene that matches the biome kind; since IsExplo is defined as not
    /// IsVillage, exactly one of the two checks runs.
    /// </summary>
    void onMiomeStreamed(MiomeHandle streamedMiome)
    {
        if (HasAnyMiome)
        {
            if (IsVillage) {
                checkDependencies(resource_village,true);
            }
            if (IsExplo) {
                checkDependencies(resource_explo,true);
            }
        }
    }

    /// <summary>
    /// Unloads only the miome named by the connector's destination, passing isTravelling false and
    /// leaving gather at its default.
    /// </summary>
    public void unstreamMiome(InfoConnector conn)
    {
        string otherMiomeUid = MiomeSignature.extractBiomeMiomeUid(conn.Destination);
        var miome = getMiome(otherMiomeUid);
        if (miome==null)
        {
            Debug.LogWarning($"miome {otherMiomeUid} already unloaded ?");
            return;
        }
        miome.unload(false, () =>
            {
                setMiomeUnloaded(miome);
            }
        );
    }

    /// <summary>
    /// Starts every miome's unload at once; onCompletion fires from the callback whose removal
    /// leaves the list empty, and an empty list completes immediately.
    /// </summary>
    public void unloadAllMiomes(Action onCompletion, bool gatherOnUnload = false)
    {
        if (miomes.Count<=0) {
            onCompletion?.Invoke();
            return;
        }
        foreach (var miome in miomes) {
            miome.unload(
                true,
                ()=>
                {
                    if (setMiomeUnloaded( miome )) {
                        onCompletion?.Invoke();
                    }
                },
                gatherOnUnload
                
                );
        }
    }

    /// <summary>
    /// Returns true only when the removal left no miomes, which is the signal unloadAllMiomes waits
    /// for.
    /// </summary>
    bool setMiomeUnloaded(MiomeHandle m)
    {
        miomes.Remove(m);
        return !HasAnyMiome;
    }
    //TOOLS

    public static void checkResources(BiomeHandle biome)
    {
        if (biome.IsVillage) {
            checkDependencies(resource_village,false);
        }
        if (biome.IsExplo) {
            checkDependencies(resource_explo, false);
        }
    }
    /// <summary>
    /// Acts only when presence differs from needed: a missing needed scene is loaded, a present
    /// unneeded scene is unloaded, and nothing happens otherwise.
    /// </summary>
    public static void checkDependencies(string resourceName, bool needed)
    {
        if (SceneLoader.isScenePresent(resourceName) != needed)
        {
            if (needed)
            {
                SceneLoader.loadScene(resourceName, null);
            }
            else
            {
                SceneUnloader.unloadScene(resourceName, null);
            }
        }
    }
    //props
    public string BiomeUid {
        get => givenUid;
    }
    public bool IsFallback {
        get => biomeProfil == null;
    }

   

    /// <summary>
    /// True when every miome reports loaded; a biome with no miomes counts as loaded.
    /// </summary>
    public bool IsLoaded {
        get {
            foreach (var item in miomes) {
                if (!item.IsLoaded) {
                    return false;
                }
            }
            return true;
        }
    }
    public bool IsVillage {
        // Substring match, so any biome uid containing "village" counts.
        get => BiomeUid.Contains(_biome_village);
    }
    public bool IsExplo {
        get => !IsVillage;
    }
    public bool HasAnyMiome {
        get =>miomes.Count>0;
    }
}
