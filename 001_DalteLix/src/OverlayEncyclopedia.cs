/*
 * Shows the codex, a tabbed item display limited to five meta types. A tab is available only when
 * a building serving as that meta's codex is known to the encyclopedia and constructed. openCodex
 * checks the requested tab, refreshes progress counters for all five types, then moves the tab
 * selector right away, or keeps the tab in queuedTab when the selector has no multiple tabs yet.
 * GetGroupedItems collects the available metas and asks the encyclopedia for their entries grouped
 * per meta, returning null when there is nothing to show.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using fwp.verbosity;

public class OverlayEncyclopedia : OverlayItemDisplayer
{
    public override bool isVerbose => base.isVerbose || Terbosity.IsToggled(TerbositySection.village) || Terbosity.IsToggled( TerbositySection.menuing );

    [Header("codex")]
    [Header( "debug" )]
    [SerializeField] private bool stay_empty;
    [SerializeField] private bool unlock_partial;

    /// <summary>
    /// An as-cast: it is null when the selector is not a UiCodexTabs, and both tab moves below
    /// dereference it.
    /// </summary>
    public UiCodexTabs CodexTabs => tabSelector as UiCodexTabs;

    /// <summary>
    /// The order here is the order of the progress entries and of the metas checked and passed to
    /// the encyclopedia.
    /// </summary>
    private MetaType[] allowedMetas =
    {
      MetaType.artefact,
      MetaType.ingredient,
      MetaType.recipe,
      MetaType.flower,
      MetaType.sculpture
    };

    /// <summary>
    /// Asked before opening, the tab is moved to once the tabs are fed.
    /// </summary>
    private MetaType? queuedTab;

    /// <summary>
    /// Returns false, leaving the tab selector unchanged, when the tab is unsupported or locked;
    /// otherwise refreshes progress then moves to the tab.
    /// </summary>
    public bool openCodex(MetaType openTabType)
    {
        log("codex.queue\t\t\t<b>" + openTabType + "</b>");

        if(!IsAllowed(openTabType))
        {
            Debug.LogError( "tab : " + openTabType + " : DEPRECATED" );
            return false;
        }

        //// checks if the building linked to the category to see is on the map, hence placed and constructed
        if (!IsTabUnlocked(openTabType))
        {
            Debug.LogError( "can't open tab : " + openTabType + " : LOCKED" );
            return false;
        }

        // Counters are refreshed on each request, so they reflect the encyclopedia's current
        // contents even when the tab move is deferred.
        FetchProgressCounts();
        if (!tabSelector.HasMultipleTabs)
        {
            queuedTab = openTabType;
            return true;
        }
        // The header is looked up by the enum name, e.g. MetaType.recipe matches the header
        // "recipe".
        tabSelector.MoveSpecific( CodexTabs.GetHeaderMatchingIndex(openTabType.ToString()) );
        return true;
    }

    protected override void reactBeforeOpening()
    {
        base.reactBeforeOpening();

        // The queued tab is applied after the base opening and then cleared, so later openings do
        // not jump back to it.
        if (queuedTab.HasValue)
        {
            tabSelector.MoveSpecific( CodexTabs.GetHeaderMatchingIndex(queuedTab.Value.ToString()) );
            queuedTab = null;
        }
    }

    private bool IsAllowed(MetaType meta)
    {
        foreach(MetaType i in allowedMetas)
        {
            if (i == meta) { return true; }
        }

        return false;
    }

    /// <summary>
    /// Checks run in order: the meta is allowed, some building is its codex, the encyclopedia
    /// contains that building, and the building is constructed. The first failure logs a warning
    /// and returns false.
    /// </summary>
    private bool IsTabUnlocked(MetaType meta)
    {
        if (!IsAllowed(meta))
        {
            logw(meta + " <b>not supported</b>" );
            return false;
        }

        var codexRelayIngredients = GetSignatureCodexOfMeta(meta);

        if (codexRelayIngredients == null)
        {
            logw(" /? no CODEX signature matching meta:" + meta);
            return false;
        }

        if (!IsCodexKnown(meta))
        {
            logw("codex@meta:" + meta + " is not discovered yet" );
            return false;
        }

        if(!SaveViewEvents.isConstructed(codexRelayIngredients))
        {
            logw("codex@meta:" + meta + " is not constructed yet");
            return false;
        }

        return true;
    }

    private bool IsCodexKnown(MetaType meta)
    {
        return Encyclopedia.Instance.Contains(GetSignatureCodexOfMeta(meta));
    }

    /// <summary>
    /// Scans the building book's pages and returns the first SignatureBuilding that is the codex of
    /// the meta, or null when none is.
    /// </summary>
    private SignatureBuilding GetSignatureCodexOfMeta(MetaType meta)
    {
        var allBuilding = GuardianData.Instance.library.getBookByMeta(MetaType.building);

        foreach (var i in allBuilding.Pages)
        {
            if (!(i is SignatureBuilding current)) continue;
            if (current == null) continue;
            if (current.IsCodexOfMeta(meta)) return current;
        }

        return null;
    }

    /// <summary>
    /// Same scan as above, but matches the building for which WillUnlockCodex holds for the meta.
    /// </summary>
    private SignatureBuilding GetBuildingUnlockCodex(MetaType meta)
    {
        var allBuilding = GuardianData.Instance.library.getBookByMeta(MetaType.building);

        foreach (var i in allBuilding.Pages)
        {
            if (!(i is SignatureBuilding current)) continue;
            if (current == null) continue;
            if (current.WillUnlockCodex(meta)) return current;
        }

        return null;
    }

    protected override IReadOnlyDictionary<string, (string technicalName, string localtedName, string localizedDescription, Sprite illustration)[]> GetGroupedItems()
    {
        var availableMetasList = new List<MetaType>();

        log("codex.types x" + allowedMetas.Length);
        foreach (MetaType meta in allowedMetas)
        {
            if(IsTabUnlocked(meta))
            {
                log( "tab." + meta + " is <color=green>AVAILABLE</color>");
                availableMetasList.Add(meta);
            }
            else {
                log( "tab." + meta + " <color=orange>NOT AVAILABLE</color>");
            }
        }

        if (availableMetasList.Count <= 0)
        {
            Debug.LogError("no tabs available yet but trying to open codex ?");
            Debug.LogError("more info with terbo:village");
            return null;
        }

        log("unlocked tabs x" + availableMetasList.Count);
        if (availableMetasList.Count <= 0)
        {
            Debug.LogWarning( "no tabs unlocked yet" );
            return null;
        }

        // Tuple element names differ from the return type's, but C# converts tuples by position,
        // so header maps to technicalName and title to the localized name.
        IReadOnlyDictionary<string, (string header, string title, string description, Sprite icon)[]> itemsPerMetas = Encyclopedia.Instance.GetItemsGroupedByMetas(availableMetasList.ToArray());

        if (itemsPerMetas.Count <= 0)
        {
            Debug.LogWarning("items grouped by metas x" + itemsPerMetas.Count);
            Debug.LogWarning("maybe NO SIGNATURES was unlock in each category");
            return null;
        }

        return itemsPerMetas;
    }

    /// <summary>
    /// Builds one entry per allowed meta, locked tabs included: current is the encyclopedia's count
    /// and total is the page count of that meta's library book, e.g. ("recipe", 3, 12).
    /// </summary>
    private void FetchProgressCounts()
    {
        var allProgressResults = new (string tabName, int current, int total)[allowedMetas.Length];
        log("update.progress x" + allProgressResults.Length);
        for (int i = 0; i < allowedMetas.Length; i++)
        {
            allProgressResults[i].tabName = allowedMetas[i].ToString();
            allProgressResults[i].current = Encyclopedia.Instance.Count(allowedMetas[i]);
            allProgressResults[i].total   = GuardianData.Instance.library.getBookByMeta(allowedMetas[i]).Pages.Length;
            log("count#" + i + " type?" + allowedMetas[i] + " -> " + allProgressResults[i]);
        }

        tabSelector.SetProgressCounterData(allProgressResults);
    }
}
