/*
 * Holds shared game data on one scene object and exposes it through statics: the signature
 * library, the biome database, village unlock presets, the new-game spawn, the default liflets and
 * links to sub-guardians. build() stores the instance that the static accessors read, and several
 * of them return null when it is missing. Signature lookups find a library book by meta type, then
 * compare identity subs and return the first match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using fwp.localizator;

public class GuardianData : TiniesAtom
{
    private static GuardianData _instance;

    [Header("localization")]
    public DataDialogEmotions emotions;

    [Header("signatures")]
    public SignatureLibrary library;
    public BiomesDatabase biomeDatabase;
    /// <summary>
    /// Reads _instance directly, so it depends on build() having run.
    /// </summary>
    public static SignatureLibrary Library
    {
        get { return _instance.library; }
    }

    /// <summary>
    /// static (singleton) acess to data object<br></br>
    /// outside of play mode, looks it up in the scene
    /// </summary>
    public static GuardianData Instance
    {
        get
        {
            // In play mode a missing instance is returned as null; only outside play mode is the
            // scene searched, and the result is cached.
            if (_instance == null)
            {
                if (!Application.isPlaying)
                    _instance = UnityEngine.Object.FindAnyObjectByType<GuardianData>();
                return _instance;
            }
            return _instance;
        }
    }

    [Header("village")]
    [SerializeField]
    DataLanternUnlocks lanternUnlocks;

    /// <summary>
    /// list of liflets data rely on lantern lifts -> 2 kitchens & aquarium village
    /// </summary>
    public LifletSignatures landlords;
    public CatalogPreset unlock_vill_kitchen;
    public CatalogPreset unlock_vill_moods;
    public CatalogPreset unlock_vill_flowers;

    [Header("default on startup")]
    [Tooltip("where player will spawn on new game")]
    public SpawnPreset spawnNewGame;

    [SerializeField]
    LifletSignatures[] defaultLiflets;

    [Header("subs")]
    public GuardianAnimatics animatics;
    public GuardianPowers powers;
    public Kitchens kitchens;

    protected override void build()
    {
        base.build();
        _instance = this;
    }

    public void injectMandatoryData()
    {
        // Injects the default liflets into the encyclopedia.
        injectDefaultLiflets();
    }

    void injectDefaultLiflets()
    {
        if (defaultLiflets == null) { return; }
        foreach (var lft in defaultLiflets)
        {
            // Only SignatureEncyclopedia entries are added; any other kind is logged and skipped,
            // so one liflet can be partly added.
            foreach (var sig in lft.getSignatures())
            {
                var encSig = sig as SignatureEncyclopedia;
                if (encSig == null)
                {
                    Debug.LogWarning(sig + " not compat");
                    continue;
                }
                Encyclopedia.Instance.AddItem(encSig);
            }
        }
    }


    /// <summary>
    /// looking for subguardians outside _instance ezpz
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="name"></param>
    /// <returns></returns>
    public static T fetchSettings<T>(string name = "")
        where T : ScriptableObject
    {
        return default;
    }

    public static DataLanternUnlocks getLanternRules()
    {
        if (_instance != null)
        {
            return _instance.lanternUnlocks;
        }
        return null;
    }
    public static LifletSignatures getLandlords()
    {
        if (_instance != null)
        {
            return _instance.landlords;
        }
        return null;
    }
    public DataBiome getBiomeData(string biomeUid)
    {
        if (biomeDatabase == null)
            return null;
        if (biomeDatabase.biomes == null)
            return null;
        foreach (var biome in biomeDatabase.biomes)
        {
            // Matches with Contains, so the given uid only needs to be a substring: "forest" would
            // match a biome uid "forest_deep", and the first such biome in database order is
            // returned.
            if (biome.biomeUid.Contains(biomeUid))
                return biome;
        }
        return null;
    }

    public static SignatureEncyclopedia getSignatureByIdentity(TinyIdentity id)
    {
        return getSignature(id.meta, id.sub);
    }

    public static SignatureEncyclopedia getSignature(MetaType meta, string sub)
    {
        // Finds the book for the meta type, then returns the first non-null entry whose identity
        // compares equal to sub; a missing library, a missing book or an empty list logs and
        // returns null.
        SignatureEncyclopedia r = null;

        var lib = _instance.library;
        if (lib == null)
        {
            Debug.LogError("?? no library");
            return null;
        }

        var book = lib.getBookByMeta(meta);
        if (book == null)
        {
            Debug.LogError("?? no book for meta." + meta);
            return null;
        }
        var items = book.getSignatures();
        if (items.Length == 0)
        {
            Debug.LogWarning("list (combined) is empty ?");
            return null;
        }
        foreach (var item in items)
        {
            if (item == null)
                continue;
            if (item.Identity.compare(sub))
            {
                return item;
            }
        }

        // Reaching here means no entry matched, so the miss is logged before null is returned.
        if (r == null)
            TiniesCoreLogs.logInte(@"MISSING LOOKUP DATA for job : " + sub);

        return null;
    }

    public T getSignature<T>(MetaType meta, string sub)
        where T : SignatureEncyclopedia
    {
        // A signature found with a different type casts to null.
        return getSignature(meta, sub) as T;
    }

    static SignatureEncyclopedia[] fetchSignaturesOfMeta(MetaType meta)
    {
        if (_instance == null)
            return null;
        var lib = _instance.library;
        return lib.getSignatureByMeta(meta);
    }

    public static List<SignatureEncyclopedia> browseSignaturesOfMeta(MetaType meta)
    {
        var items = fetchSignaturesOfMeta(meta);
        List<SignatureEncyclopedia> r = new List<SignatureEncyclopedia>();
        foreach (var item in items)
        {
            // Keeps only entries whose identity meta equals the requested one, in library order.
            if (item.Identity.meta == meta)
                r.Add(item);
        }
        return r;
    }

    /// <summary>
    /// only resolves while playing
    /// </summary>
    /// <param name="identity"></param>
    /// <returns></returns>
    public static SignatureEncyclopedia getSignature(TinyIdentity identity)
    {
        // Outside play mode this returns null, even when an instance exists.
        if (Application.isPlaying)
        {
            if (_instance == null)
                return null;
            var rt = _instance.library.getSignatureByIdentity(identity);
            if (rt != null)
                return rt;
        }
        return null;
    }

    [Serializable]
    public struct Kitchens
    {
        public SignatureKitchen cook;
        public SignatureKitchen juicer;
        public SignatureKitchen kebab;
    }
}
