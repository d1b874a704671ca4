/*
 * Wraps one miome, a scene group identified by a uid, with its scene profile and the runtime load
 * and unload sequences. Loading does nothing when the main scene is already loaded and refuses
 * profiles without layers. Once the profile loads, it refreshes the octree, audio, biome blends
 * and post-op save times. Unloading optionally gathers save data and notifies this miome's objects
 * in two passes a few frames apart. It then clears the active stream tree's poly for the miome and
 * unloads the profile. Static helpers classify and split scene names of the form biome_miome and
 * look up scenes and components.
 */
using Cysharp.Threading.Tasks;
using fwp.industries;
using fwp.industries.facebook;
using fwp.scenes;
using System;
using DalteLix.Builder;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using fwp.localizator;

//un handle sur une scène miome
//il expose le profil et fait le runtime load/unload
[Serializable]
public class MiomeHandle : StreamHandle
{
    public TiniesScenesProfil profil { get; private set; }

    //the serial
    //access to the miomeUid via this
    [NonSerialized]MiomeSignature serial; //<-- injecting miome uid in serial
    public string miomeUid {
        get {
            if (serial != null) {
                return serial.miome;
            }
            return string.Empty;
        }
    }

    public bool IsVillage {
        get => miomeUid.Contains("village");
    }
    public bool IsTechnicalScene {
        get => miomeUid == "~";
    }

    /// <summary>
    /// Returns the first loaded scene whose name starts with the uid given at construction, so a
    /// shorter uid can match a longer scene name; with no match or an empty uid, it returns a
    /// default invalid Scene.
    /// </summary>
    public Scene SceneMain {
        get {
            for (int sci=0;sci < SceneManager.loadedSceneCount; sci++) {
                var sc = SceneManager.GetSceneAt(sci);
                if (!sc.IsValid()) continue;
                if (string.IsNullOrEmpty(sc.name)) continue;
                if (string.IsNullOrEmpty(givenUid)) continue;

                if (sc.name.StartsWith(givenUid)){
                    return sc;
                }
            }

            return new Scene();
        }
    }

    /// <summary>
    /// An unmatched lookup yields an invalid scene, which counts as not loaded.
    /// </summary>
    public bool IsLoaded {
        get {
            var sc = SceneMain;
            if (!sc.IsValid())
                return false;
            return SceneMain.isLoaded;
        }
    }
    //RULES

    public MiomeHandle(string miomeUid) : base(miomeUid)
    {
        if (serial == null) {
            serial = new MiomeSignature();
        }
        serial.injectMiomeUid(miomeUid);
        profil = new TiniesScenesProfil(miomeUid);
    }

    /// <summary>
    /// Exact match by default; with contains true it is a substring test, so "village" matches
    /// "village_common".
    /// </summary>
    public bool compare(string miomeName,bool contains=false)
    {
        if (contains){
            return miomeUid.Contains(miomeName);
        }
        return miomeUid == miomeName;
    }

    //alias
    public void load(Action<bool> onCompletion)
    {
        if (IsLoaded) {
            onCompletion?.Invoke(true);
            return;
        }

        if (!profil.HasLayers) {
            Debug.LogWarning($"can't load INVALID profil : {profil}");
            onCompletion?.Invoke(false);
            return;
        }

        profil.runtimeLoadProfil(
            (profil)=> {
                //on load
                setupScene();
                onCompletion?.Invoke(true);
            }
        );
    }
    /// <summary>
    /// async void, so the only completion signal is onCompletion, called once the profile unload
    /// finishes.
    /// </summary>
    public async void unload(bool isTravelling, Action onCompletion, bool gather=true)
    {
        if (gather)
        {
            // Save data is marked dirty only when gathering reports that something was gathered.
            if (await SaveMgr.SaveRuntime.gatherMiome(miomeUid))
            {
                SaveMgr.SaveRuntime.setDirty();
            }
        }
        await UniTask.DelayFrame(3);

        if (!string.IsNullOrEmpty(miomeUid))
        {
            // Keeps only objects that are not crawling, must dematerialize with a miome and are
            // part of this miome; every other entry is removed from the list.
            var objects = TinyFacebook.getList<TiniesMiomeObject>();
            if (objects != null)
            {
                for (int i = 0; i < objects.Count; i++)
                {
                    TiniesMiomeObject item = objects[i];
                    if (item == null) continue;
                    bool keep = true;
                    if (item.isCrawling()) {
                        keep = false;
                    }
                    if (!item.mustDematerializeWithMiome()) {
                        keep = false;
                    }
                    if (!item.isPartOfMiome(miomeUid)) {
                        keep = false;
                    }
                    if (!keep) {
                        objects.RemoveAt(i);
                        // Stepping the index back after RemoveAt keeps the element that slid into
                        // this slot from being skipped.
                        i--;
                        continue;
                    }
                }

                foreach (var item in objects) {
                    if (item == null) {
                        Debug.LogWarning("null object in destream miobjects ?");
                        continue;
                    }
                    // Every kept object gets onMiomeUnloadEarly before any of them gets
                    // onMiomeUnload, with three frames between the two passes.
                    item.onMiomeUnloadEarly();
                }

                await UniTask.DelayFrame(3);
                foreach (var item in objects) {
                    if (item == null) {
                        continue;
                    }
                    item.onMiomeUnload();
                }
            }
        }

        // Polys are cleared only when a stream crawl is present with an active tree; the tree
        // clears just the polys named after this miome.
        if (TiniesStreamCrawl.IsPresent && TiniesStreamCrawl.instance.IsActive) {
            TiniesStreamCrawl.instance.activeTree.unstreamMiome(this);
        }

        await UniTask.DelayFrame(3);

        var startTime = Time.time;
        profil.runtimeUnloadProfil(
            () => {
                TiniesCoreLogs.logTimestamp($"unload #{profil.label}",startTime);
                onCompletion?.Invoke();
            });
        
    }

    /// <summary>
    /// Runs after the profile loads; missing biome data only logs, so blends and starlight are
    /// skipped but post-op save times are still fetched.
    /// </summary>
    void setupScene()
    {
        OctreeManager.instance?.regionChange();
        FmodWrapper.Wrapper?.refresh();

        var dataBiome = getBiomeData();
        if (dataBiome == null)
        {
            TiniesCoreLogs.logInte("no biome data in guardian ? to inject blends & starlight");
        }
        else
        {
            dataBiome.applyBlends();
            dataBiome.applyStartlight();
        }
        //fetching savetimes of post ops
        SaveViewEvents.fetchPost(miomeUid);
    }

    //behaviors

    //info data of the -biome-
    public DataBiome getBiomeData()
    {
        if (GuardianData.Instance == null) {
            Debug.LogError("no guardian ? call too early");
            return null;
        }

        // Looks up by givenUid, the uid passed to the constructor.
        return GuardianData.Instance.getBiomeData(givenUid);
    }

    //globals
    public string stringify()
    {
        string str = $"M#{givenUid} ({miomeUid})";
        if (profil != null) {
            if (profil.HasLayers)
            {
                str += $" layers x{profil.layers.Count}";
            }
            else {
                str+=" no layers";
            }
        }
        if (!IsLoaded) {
            var sc = SceneMain;
            str+=$" MIOME NOT LOADED ? {sc.name}";
            if (!sc.IsValid()) {
                str += " !valid";
            }
            if (!sc.isLoaded) {
                str += " !loaded";
            }
        }

        return str;
    }

    /// <summary>
    /// A scene counts as a miome when its name has an underscore, does not contain "assist", and
    /// starts with the name of a TinyBiome value.
    /// </summary>
    public static bool isSceneMiome(string sceneName)
    {
        if (!sceneName.Contains("_"))
        {
            return false;
        }
        if (sceneName.Contains("assist")) {
            return false;
        }

        Array biomeTes = Enum.GetValues(typeof(TinyBiome));
        for (int i = 0; i < biomeTes.Length; i++)
        {
            TinyBiome item = (TinyBiome)i;
            if (sceneName.StartsWith(item.ToString()))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Keeps the first two underscore-separated parts, so "village_common_light" gives
    /// "village_common"; names that are not miomes give null.
    /// </summary>
    public static string extractMiomeUid(string sceneName)
    {
        if (!isSceneMiome(sceneName)) {
            return null;
        }

        var spl = sceneName.Split("_");
        if (spl.Length > 1)
        {
            return spl[0] + "_" + spl[1];
        }
        else if (spl.Length == 1)
        {
            return spl[0];
        }

        return null;
    }
    /// <summary>
    /// Returns the part before the first underscore, for example "village" from "village_common",
    /// or null for names that are not miomes.
    /// </summary>
    public static string extractBiomeUidFromName(string sceneName)
    {
        if (!isSceneMiome(sceneName)) {
            return null;
        }

        var spl = sceneName.Split("_");
        if (spl.Length > 0)
        {
            return spl[0];
        }

        return null;
    }
    /// <summary>
    /// Exact-name search over SceneManager's scene list; no match yields a default invalid Scene.
    /// </summary>
    public static Scene extractScene(string scName)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            var sc = SceneManager.GetSceneAt(i);
            if (sc.name == scName)
            {
                return sc;
            }
        }

        return new Scene();
    }

    /// <summary>
    /// Returns the first T found by GetComponentInChildren on each root object in root order, or
    /// null when no root yields one.
    /// </summary>
    public static T extractComponent<T>(Scene  target ) where T : Component
    {
        var roots = target.GetRootGameObjects();
        foreach (GameObject r in roots)
        {
            T component = r.GetComponentInChildren<T>();
            if (component != null)
            {
                return component;
            }
        }

        return default;
    }
}
