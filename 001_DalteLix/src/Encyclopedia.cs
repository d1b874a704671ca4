/*
 * Keeps the player's unlocked encyclopedia pages, one per TinyIdentity, and answers queries over
 * them by meta type, signature type, sub and biome. The instance comes from the active save; when
 * the save holds none, a new one is built, and its constructor injects it into the save if there
 * is one. Unlocking goes through AddItem, which refuses duplicates, posts an unlock event,
 * rechecks achievements, marks the save dirty and, for signatures, unlocks dependencies. After a
 * save is loaded, reactDeserialization adds pages for saved EncyclopedicData entries of unique
 * items. Pages resolve their signatures lazily, so most queries trigger lookups in GuardianData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using fwp.save;
using System.Linq;

#region tinies needs

[System.Serializable]
public class Encyclopedia : TiniesQuarks, iSaveBlob, iSaveSignature
{
    /// <summary>
    /// Kept in insertion order; AddItem's Contains check keeps one page per identity, and EdPages
    /// gives a sorted copy.
    /// </summary>
    List<EncyclopedicPage> pages = new List<EncyclopedicPage>();

    public override bool IsVerbose() => base.IsVerbose() || Terbosity.Encyclo;

    /// <summary>
    /// Injecting itself into the save lets getCoupleInstance return this object later; without a
    /// save at runtime it stays detached and only logs an error.
    /// </summary>
    public Encyclopedia()
    {
        if (SaveMgr.HasSave)
            SaveMgr.SaveActive.injectBlob(this);
        else if (Application.isPlaying)
            Debug.LogError("no save when creating encyclo ? at runtime ?");
    }

    #region Instance
    /// <summary>
    /// When the save yields no instance, every access builds a new Encyclopedia, so pages added to
    /// it are kept only if its constructor found a save to inject into.
    /// </summary>
    public static Encyclopedia Instance => getInstanceFromSave() ?? new Encyclopedia();

    static Encyclopedia getInstanceFromSave()
        => SaveMgr.SaveActive == null ? null : SaveMgr.SaveActive.getCoupleInstance<Encyclopedia>();

    [SerializeField] string _guid;
    /// <summary>
    /// Generated on first read as a number from 0 to 9999 (the int Range excludes its max); the
    /// serialized backing field keeps it after that.
    /// </summary>
    public string guid // read only
    {
        get
        {
            if (string.IsNullOrEmpty(_guid))
                _guid = UnityEngine.Random.Range(0, 10000).ToString();
            return _guid;
        }
    }
    #endregion

    /// <summary>
    /// Builds a new array sorted by meta on every call; pages with equal meta keep their insertion
    /// order because OrderBy is stable.
    /// </summary>
    public EncyclopedicPage[] EdPages
        => pages.OrderBy(x => x.identity.meta).ToArray();

    #region Remove/Add
    /// <summary>
    /// An identity with no signature makes GuardianData return null, which AddItem turns into a
    /// silent false.
    /// </summary>
    public void AddItemByIdendity(TinyIdentity id)
    {
        SignatureEncyclopedia sign = GuardianData.getSignatureByIdentity(id);
        AddItem(sign);
    }

    /// <summary>
    /// Dependencies are unlocked only when the page is new, so adding a known signature again
    /// triggers nothing.
    /// </summary>
    public bool AddItem(SignatureEncyclopedia sign)
    {
        if (sign == null)
        {
            return false;
        }

        var add = AddItem(sign.Identity);
        if (add)
            sign.doUnlockDependencies();

        return add;
    }

    /// <summary>
    /// The order matters: the page is in the list before the unlock event and the achievement check
    /// run, so both see it. The save is marked dirty last.
    /// </summary>
    bool AddItem(TinyIdentity id)
    {
        if (Contains(id)) return false;

        var item = new EncyclopedicPage(id);
        pages.Add(item);

        SaveViewEvents.PostGlobals.onUnlockedIdentity(id);

        TiniesAchievements.Instance?.checkAll();
        // Only flags the save as dirty when one is active.
        if (SaveMgr.HasSave) SaveMgr.SaveActive.setDirty("encyclo.add:" + id);

        return true;
    }

    public bool RemoveItem(SignatureEncyclopedia sign)
    {
        if (sign == null)
        {
            Debug.LogError("can't remove null signature");
            return false;
        }

        return RemoveItem(sign.Identity);
    }

    /// <summary>
    /// Removal posts no event and does not undo dependencies or achievements; a missing page only
    /// logs a warning and returns false.
    /// </summary>
    public bool RemoveItem(TinyIdentity id)
    {
        var item = GetPage(id);
        if (item == null)
        {
            Debug.LogWarning("no page : " + id);
            return false;
        }

        if (pages.Remove(item))
        {
            if (SaveMgr.HasSave) SaveMgr.SaveActive.setDirty("encyclo.remove");
            return true;
        }

        return false;
    }

    #endregion


    #region Get
    /// <summary>
    /// Matches on sub alone, so a page of any meta with that sub counts.
    /// </summary>
    public bool Contains(string subId) => pages.Exists(item => item.identity.compare(subId));

    public bool Contains(SignatureEncyclopedia sign)
    {
        if (sign == null)
        {
            Debug.LogWarning(" !!! null signature given to compare ??");
            return false;
        }

        return Contains(sign.Identity);
    }

    public bool Contains(TinyIdentity id) => GetPage(id) != null;

    /// <summary>
    /// Linear scan that stops at the first page of that meta; an empty list gives false.
    /// </summary>
    public bool ContainsAny(MetaType meta)
    {
        foreach (var item in pages)
            if (item.identity.meta == meta)
                return true;

        return false;
    }

    /// <summary>
    /// Returns the first matching page, or null, which Contains relies on.
    /// </summary>
    public EncyclopedicPage GetPage(TinyIdentity id)
        => pages.Where(x => x.identity.compare(id)).FirstOrDefault();

    /// <summary>
    /// Random.Range with ints excludes the max, so the index falls in 0..Count-1; an empty list
    /// returns null instead.
    /// </summary>
    public EncyclopedicPage getRandomItem()
        => pages.Count == 0 ? null : pages[UnityEngine.Random.Range(0, pages.Count)];

    // generic getter
    public IEnumerable<EncyclopedicPage> GetPages<Signature>()
        where Signature : SignatureEncyclopedia
        => pages.Where(x => x.Signature is Signature);

    /// <summary>
    /// Relies on identity.compare with a MetaType, not on a direct meta equality check.
    /// </summary>
    public IEnumerable<EncyclopedicPage> GetPagesOfMetaType(MetaType type)
        => pages.Where(x => x.identity.compare(type));

    // attention get first unlocked stuff
    public SignatureEncyclopedia GetSignatureBySub(string sub)
    {
        // Matches on sub only and returns the earliest unlocked page, so two metas sharing a sub
        // yield whichever was added first.
        var page = pages.FirstOrDefault(x => x.identity.compare(sub));
        if (page == null)
        {
            Debug.LogWarning("no sub:" + sub + " in pages of encyclo");
            return null;
        }
        return page.Signature;
    }
    #endregion

    #region Count
    /// <summary>
    /// Enumerates the filtered pages on each call.
    /// </summary>
    public int Count(MetaType mt)
        => GetPagesOfMetaType(mt).Count();

    /// <summary>
    /// Builds the full signature list just to count it.
    /// </summary>
    public int Count<TSignature>() where TSignature : SignatureEncyclopedia
        => GetSignatures<TSignature>().Count();
    #endregion

    #region Signatures Get
    // attention get first unlocked stuff , use GetPagesOf if you want more
    public TSignature GetSignature<TSignature>() where TSignature : SignatureEncyclopedia
        => GetSignatures<TSignature>().FirstOrDefault();

    /// <summary>
    /// Pages whose signature does not resolve are skipped, and every page read triggers the lazy
    /// signature lookup.
    /// </summary>
    public List<TSignature> GetSignatures<TSignature>() where TSignature : SignatureEncyclopedia
        => pages.Where(page => page.Signature != null && page.Signature is TSignature).Select(page => page.Signature as TSignature).ToList();

    /// <summary>
    /// Keys are each signature's biome string passed through upperFirstLetter. For example, two
    /// signatures in one biome and one in another give two keys, with arrays of 2 and 1.
    /// </summary>
    public Dictionary<string, TSignature[]> GetSignaturesGroupedByBiomes<TSignature>() where TSignature : SignatureEncyclopedia
        => pages
            .Where(page => page.Signature is TSignature)
            .GroupBy(
                item => item.Signature.biome.ToString().upperFirstLetter(),
                item => item.Signature as TSignature
            )
            .ToDictionary(
                group => group.Key,
                group => group.ToArray()
            );

    #endregion

    #region MetaTypes Get
    // filters is for "categories"
    // get local name from identity.sub
    // get description from ui data
    // get icon sprite
    public Dictionary<string, (string sub, string name, string description, Sprite icon)[]> GetItemsGroupedByMetas(MetaType[] filters = null)
    {
        // Null or empty filters return null, not an empty dictionary, so callers must check for
        // null.
        if (filters == null || filters.Length == 0) return null;

        var filtered = pages.Where(page =>
                filters == null || filters.Contains(page.identity.meta)
        );

        // Création d'un dictionnaire pour les groupes
        var groups = new Dictionary<string, List<(string sub, string name, string description, Sprite icon)>>();
        // Every filter gets its group in advance, so a category with no unlocked pages still
        // appears with an empty array. A repeated filter makes Dictionary.Add throw.
        foreach (var filter in filters)
            groups.Add(filter.ToString(), new List<(string sub, string name, string description, Sprite icon)>());

        // Remplissage du dictionnaire
        foreach (var item in filtered)
        {
            (string sub, string name, string description, Sprite icon) vals;
            // Ingredients take their name, description and icon from uiCodex; every other
            // signature uses ui and its iconFocus sprite.
            if (item.Signature is SignatureIngredients g)
            {
                vals = (item.Signature.IdentitySub, g.uiCodex.DisplayNameLocalized,
                            g.uiCodex.DescriptionLocalized, g.uiCodex.icon);
            }
            else
            {
                vals = (item.Signature.IdentitySub, item.Signature.ui.DisplayNameLocalized,
                            item.Signature.ui.DescriptionLocalized, item.Signature.ui.iconFocus);
            }

            // The key always exists, because the filter above keeps only pages whose meta is among
            // the seeded filters.
            groups[item.identity.meta.ToString()].Add(vals);
        }

        // Conversion des listes en tableaux
        var result = new Dictionary<string, (string sub, string name, string description, Sprite icon)[]>();
        foreach (var pair in groups)
            result.Add(pair.Key, pair.Value.ToArray());

        return result;
    }

    /// <summary>
    /// Keeps the pages of one meta and groups them by biome, using the same tuple choice as
    /// GetItemsGroupedByMetas: codex data for ingredients, otherwise ui with iconFocus.
    /// </summary>
    public Dictionary<string, (string sub, string name, string description, Sprite icon)[]>
    GetReducedItemsOfTypeGroupedByBiomes(MetaType meta)
        => pages
            .Where(page => page.identity.compare(meta))
            .GroupBy(
                item => item.Signature.biome.ToString().upperFirstLetter(),
                item =>
                {
                    if (item.Signature is SignatureIngredients g)
                    {
                        return (item.Signature.IdentitySub, g.uiCodex.DisplayNameLocalized,
                            g.uiCodex.DescriptionLocalized, g.uiCodex.icon);
                    }
                    else
                    {
                        return (item.Signature.IdentitySub, item.Signature.ui.DisplayNameLocalized,
                            item.Signature.ui.DescriptionLocalized, item.Signature.ui.iconFocus);
                    }
                }
            )
            .ToDictionary(
                group => group.Key,
                group => group.ToArray());

    /// <summary>
    /// The uid is the runtime type name, the same for every Encyclopedia instance.
    /// </summary>
    string iSaveSignature.GetSerialUid() => GetType().ToString();

    /// <summary>
    /// Works on Instance rather than this. It adds only identities not yet known whose signature
    /// has unlockQuantity 1 and whose saved quantity is exactly 1. For example, quantity 1 with
    /// unlockQuantity 1 adds a page, while quantity 2 or unlockQuantity 3 adds nothing. The
    /// TinyIdentity overload is used here, so dependencies are not unlocked.
    /// </summary>
    void iSaveBlob.reactDeserialization()
    {
        foreach (var datum in SaveMgr.SaveRuntime.getBlobs<EncyclopedicData>())
        {
            if (!Instance.Contains(datum.identity)) // if encyclo does not already knows that
            {
                var sign = GuardianData.getSignatureByIdentity(datum.identity);
                if (sign == null)
                {
                    Debug.LogWarning("no sign for " + datum.identity);
                    continue;
                }

                if (sign.unlockQuantity == 1) // unique items are automatically add to encyclo
                    if (datum.quantity == 1)
                        Instance.AddItem(datum.identity);
            }
        }
    }
    #endregion

    #region default debug
    /// <summary>
    /// Debug data for this blob is simply an empty page list.
    /// </summary>
    void iSaveBlob.debugData() => (this as iSaveBlob).resetData();
    void iSaveBlob.resetData() => clear();
    public void clear() => pages.Clear();
    #endregion

    /// <summary>
    /// A header line with the uid, guid and page count, then one line per page in insertion order.
    /// </summary>
    public override string stringify()
    {
        string s = (this as iSaveSignature).GetSerialUid() + " (" + guid + ") pages x" + pages.Count.ToString();

        s += Environment.NewLine + "#" + guid;
        s += Environment.NewLine;

        foreach (var item in pages)
            s += Environment.NewLine + item.stringify();

        return s;
    }

    /// <summary>
    /// An empty liflet returns early with a warning. Null entries are skipped and non-encyclopedia
    /// signatures only warn. The save is marked dirty even when every entry was already known.
    /// </summary>
    public static void injectLiflet(LifletSignatures liflet)
    {
        var signs = liflet.getSignatures();
        if (signs.Length == 0)
        {
            Debug.LogWarning("trying to inject empty liflet");
            return;
        }

        var encyclo = Instance;
        if (encyclo == null)
        {
            Debug.LogWarning("no encyclo to inject");
            return;
        }

        foreach (var item in signs)
        {
            if (item == null) continue;
            if (item is SignatureEncyclopedia sig)
                encyclo.AddItem(sig);
            else Debug.LogWarning(string.Format("unlock {0} : not added to encyclo", item.Identity));
        }

        if (SaveMgr.HasSave) SaveMgr.SaveActive.setDirty("");
    }
    #endregion
}
