/*
 * Scene profile for one uid. On construction it orders its layer scenes by name pattern and groups
 * them into miomes by the middle part of their names. It adds the engine and camera scenes as
 * statics in play mode and sets staggered load delays. Editor code can also use it to find a root
 * object in the main scene by name.
 */
using fwp.scenes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TiniesScenesProfil : SceneProfil
{
    public struct MiomeProfil
    {
        public string miomeName;
        public List<string> layers;
    }
    List<MiomeProfil> miomes = new List<MiomeProfil>();

    /// <summary>
    /// pattern_weight pairs with this array by index and must keep the same length: logic and gr
    /// weigh 0, _bg and _fg weigh 1, _sd and debug weigh 2.
    /// </summary>
    string[] pattern_order = new string[]{
        "logic",
        "gr",

        "_bg",
        "_fg",

        "_sd",
        "debug",
    };

    int[] pattern_weight = new int[]{
        0,
        0,

        1,
        1,
        2,
        2,
    };

    #region fwp
    protected override float ed_getDebugLoadDelay()
    {
        return 1;
    }
    #endregion

    public const string scene_engine = "resource-engine";
    public const string scene_camera = "resource-camera-cinemachine";

    private const string background_suffix = "_bg";
    private const string ground_suffix = "_gr";
    private const string foreground_suffix = "_fg";

    private const char separator_scene = '_';

    public string _askedUid;
    public string BiomeUid
    {
        get
        {
            // Returns the part before the first '_': "forest_cave" gives "forest", "forest" stays
            // whole, and null or empty gives empty.
            if (string.IsNullOrEmpty(_askedUid)) return string.Empty;
            if (_askedUid.IndexOf(separator_scene) < 0) return _askedUid;
            return _askedUid.Split(separator_scene)[0];
        }
    }

    #region actions
    public TiniesScenesProfil(string uid) : base(uid)
    {
        if (layers.Count <= 0)
        {
            Debug.LogWarning("no layers for " + uid);
        }

        this._askedUid = uid;

        sortByPattern(pattern_order, pattern_weight);
        optinLayersOrdered();

        extractMiomesFromLayers();
    }

    public override string stringify()
    {
        return base.stringify() + "miomes x" + miomes.Count.ToString();
    }

    protected override SceneLoaderRunner.RunnerSettings GetLoadSettings()
    {
        // A new random activation delay between 0.21 and 0.64 is drawn on each call.
        return new SceneLoaderRunner.RunnerSettings()
        {
            delayEachGroup = 1.1f, // if 2 : issue with BoardForeground
            delay_scene_activation = UnityEngine.Random.Range(0.21f, 0.64f),
        };
    }

    void extractMiomesFromLayers()
    {
        /// miome manager can only extract miomes from scenes (thus after all scenes has been loaded)
        /// profil is used before any scene is loaded (thus extraction is recomputed by scene manager)
        miomes.Clear();
        if (!HasLayers)
        {
            return;
        }

        if (layers == null)
        {
            Debug.LogError("no layers[] ? null");
            return;
        }

        for (int i = 0; i < layers.Count; i++)
        {
            string layerName = layers[i].Name;

            // Names with fewer than two '_' are skipped. The miome is the text between the first
            // and last '_', so "forest_deep_cave_bg" gives "deep_cave".
            int numSeparators = layerName.Split(separator_scene).Length - 1;
            if (numSeparators < 2)
                continue;

            string miomeName = layerName.Substring(layerName.IndexOf(separator_scene) + 1);
            miomeName = miomeName.Substring(0, miomeName.LastIndexOf(separator_scene));

            int index = getMiomeIndex(miomeName);
            MiomeProfil item;
            if (index < 0)
            {
                item = new MiomeProfil();
                item.miomeName = miomeName;

                item.layers = new List<string>();

                miomes.Add(item);
            }
            else
            {
                item = miomes[index];
            }

            // MiomeProfil is a struct, but layers is a reference, so this Add reaches the list
            // held in miomes even through a copy.
            item.layers.Add(layerName);
        }
    }

    public override void solveStatics()
    {
        base.solveStatics();

        if (Application.isPlaying)
        {
            // Engine and camera scenes are only added while playing, so edit-mode loads leave them
            // out.
            statics.Add(scene_engine);
            statics.Add(scene_camera);
        }
    }

    protected override void solveLayers(string categoryUid, string[] paths)
    {
        base.solveLayers(categoryUid, paths);
    }
    #endregion

    void filterLayers(string filter)
    {
        for (int i = 0; i < layers.Count; i++)
        {
            if (layers[i].Name.Contains(filter))
            {
                // Stepping back after RemoveAt keeps the shifted next entry from being skipped.
                layers.RemoveAt(i);
                i--;
            }
        }
    }

    int getMiomeIndex(string miomeName)
    {
        for (int i = 0; i < miomes.Count; i++)
        {
            if (miomes[i].miomeName == miomeName)
            {
                return i;
            }
        }

        // -1 tells extractMiomesFromLayers to create a new entry.
        return -1;
    }

    /// <summary>
    /// sceneName with postfix
    /// </summary>
    public GameObject ed_extractCarrier(string nm)
    {
        // Matching is case-insensitive and by substring, and the first root object in scene order
        // wins. A missing or invalid main scene gives null.
        nm = nm.ToLower();

        Scene? scene = extractMainScene();

        if (scene == null) return null;
        if (scene.Value.IsValid() == false) return null;

        foreach (var rootGo in scene.Value.GetRootGameObjects())
        {
            if (rootGo.name.ToLower().Contains(nm))
            {
                return rootGo;
            }
        }

        return null;

    }


}
