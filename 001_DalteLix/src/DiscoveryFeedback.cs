/*
 * Shows discovery and unlock banners. Each public call picks one of several serialized UI widgets
 * and, for most kinds of item, plays a named sound through FmodWrapper.Wrapper.playGlobalEmitter.
 * Titles come from GetTypeSentenceLocalized, which maps a MetaType to a localization key and
 * resolves it through TiniesLocalizationQuery. Names, descriptions and icons come from the
 * signature's ui data. Recipes and ingredients are first looked up in GuardianData.Library and
 * then forwarded to callEncyclopedia. Discovered fossils go to a hint prompt instead of a banner.
 * Every widget is an inspector reference, so it must be assigned before the calls that use it.
 */
using System;
using DalteLix.Chronos;
using DalteLix.Newton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pops different banners to show 
/// - Lanravex
/// - trinkets and quests items
/// 
/// The banners are already instanciated and the DiscoveryFeedback script only needs to get them
/// From the Singletons, calling FmodWrapper.Wrapper.playGlobalEmitter(emitter) to play emitter sounds.
/// </summary>
public class DiscoveryFeedback : UiResourceCanvas
{
    /// <summary>
    /// Used only by callBiome and HideBiome.
    /// </summary>
    [Tooltip("BIOME")]
    [SerializeField] UiDiscoveryBiome ui_biome;

    /// <summary>
    /// Shared by the vanguardia, power discovery, power upgrade, tiny and cairn calls; all but the
    /// cairn call pass Color.white.
    /// </summary>
    [Tooltip("MERLIE / POWER / POWER UPGRADE / VANGUARDIA")]
    [SerializeField] UiUnlockFeedback ui_title_icon_desc;

    /// <summary>
    /// Used for non-quick encyclopedia calls, for non-fossil entries in callDiscover (through
    /// CallDisplay) and for artefacts.
    /// </summary>
    [Tooltip("[ FOSSIL / INGREDIENT / ODDITY ], SEEDS / ARTEFACT")]
    [SerializeField] UiCollectFeedback ui_title_icon_desc_2;

    /// <summary>
    /// Used only when callEncyclopedia receives quick = true.
    /// </summary>
    [Tooltip("[ VISTA / DESIGNER ], [ CARTO / OBSERVER ], [ SCULPTOR / FLORIST ], PAINTER")]
    [SerializeField] UiCollectFeedback ui_title_icon_desc_3;

    /// <summary>
    /// Title-only banner used for map icons, ornaments, generic village items, vistas and village
    /// level-ups.
    /// </summary>
    [SerializeField] UiMapRevealFeedback ui_title_solo;

    /// <summary>
    /// Used only by callTrinket.
    /// </summary>
    [Tooltip("[ FOSSIL / INGREDIENT / ODDITY ]")]
    [SerializeField] CollectTrinketFeedback ui_notif_count;

    /// <summary>
    /// The two reveal widgets are driven independently by the two flags of callMapReveal.
    /// </summary>
    [Header("edge cases")]
    [SerializeField] UiMapRevealFeedback ui_reveal_carto;
    [SerializeField] UiMapRevealFeedback ui_reveal_observator;

    public void callReciepe(string receip_uid) {
        // The recipe is looked up by uid in the book registered under MetaType.recipe, and the
        // result is handed to callEncyclopedia as a SignatureEncyclopedia.
        SignatureRecipe signatura = GuardianData.Library.getBookByMeta<BookRecipes>(MetaType.recipe).getReceipeItemMatchingUid(receip_uid);
        // False equals the default, so the recipe banner goes to ui_title_icon_desc_2.
        callEncyclopedia(signatura, false); // pass false for when it is just a recipe un-lock
    }

    public void callIngredient(DataSignature discoveryId) {
        // The match uses only the IdentitySub of the given signature, searched within the
        // ingredient book.
        SignatureEncyclopedia signatura = GuardianData.Library.getBookByMeta(MetaType.ingredient).getMatchingIdentitySub(discoveryId.IdentitySub);
        callEncyclopedia(signatura);
        FmodWrapper.Wrapper.playGlobalEmitter("new_ingredient");
    }

    public void callEncyclopedia(SignatureEncyclopedia item, bool quick = false) {
        // The title follows the item's own discovery type, so a fossil and an ingredient get
        // different headings.
        string localizedTitle = GetTypeSentenceLocalized(item.getDiscoveryType());
        // Both branches show the same title, name and icon; only the widget differs: _2 when not
        // quick, _3 when quick.
        if (!quick) {
            ui_title_icon_desc_2.CallUiFeedback(localizedTitle, item.ui.DisplayNameLocalized, item.ui.getDefaultIcon());
        } else {
            ui_title_icon_desc_3.CallUiFeedback(localizedTitle, item.ui.DisplayNameLocalized, item.ui.getDefaultIcon());
        }
    }

    public void callDiscover(SignatureEncyclopedia item) {
        string localizedTitle = GetTypeSentenceLocalized(item.getDiscoveryType());
        // The hint is resolved before the branch but is read only by the fossil branch.
        string fossilHint = TiniesLocalizationQuery.extractLocalization("ui_discov_fossil_hint");
        // Fossils open the hint prompt rather than a banner.
        if (item.IdentityMeta == MetaType.fossil) {
            callFossil(localizedTitle, item.ui.getDefaultIcon(), item.ui.DisplayNameLocalized, fossilHint);
        } else {
            // unlockQuantity is passed for both count arguments. For an unlockQuantity of 3, the
            // display receives 3 and 3.
            ui_title_icon_desc_2.CallDisplay(localizedTitle, item.ui.DisplayNameLocalized, item.unlockQuantity, item.unlockQuantity, item.ui.getDefaultIcon());
        }
        // Both branches play the same "new_ingredient" sound.
        FmodWrapper.Wrapper.playGlobalEmitter("new_ingredient");
    }
    public void callFossil(string sentence, Sprite icon, string itemName, string hint)
    {
        // fossilCollectedPrompt is the serialized field declared under the Fossil header at the
        // end of the class.
        fossilCollectedPrompt.SetupDisplay(sentence, icon, itemName, hint);
        // Opens the prompt with a callback that does nothing.
        fossilCollectedPrompt.OpenValid(() => { }, 1);
    }

    public void callArtefact(SignatureEncyclopedia item) {
        string localizedTitle = GetTypeSentenceLocalized(item.getDiscoveryType());
        // Title-Sentence-icon
        ui_title_icon_desc_2.CallUiFeedback(localizedTitle, item.ui.DescriptionLocalized, item.ui.getDefaultIcon());
        FmodWrapper.Wrapper.playGlobalEmitter("new_ingredient");
    }

    public void callVanguardia(SignatureVanguardia item) {
        string localizedTitle = GetTypeSentenceLocalized(item.getDiscoveryType());

        // Title-Sentence-icon
        ui_title_icon_desc.CallUiFeedback(localizedTitle,
            item.ui.DisplayNameLocalized, item.ui.getDefaultIcon(), Color.white);
        // Vanguardia uses its display name as the body text and has its own "new_outpost" sound.
        FmodWrapper.Wrapper.playGlobalEmitter("new_outpost");
    }
    public void callPowerDiscovery(GameplayFeaturePower feature) {
        // The title is always the power title, whatever the feature. The text and icon come from
        // the feature's tiny signature.
        string localizedTitle = GetTypeSentenceLocalized(MetaType.power);
        SignatureTiny tinyPower = feature.ToTinySignature();
        string desc = tinyPower.ui.DescriptionLocalized;
        // Discovery uses the unlock icon and the general description; callPowerUpgrade uses the
        // upgrade icon and Power_Upgrade_Desc.
        Sprite icon = tinyPower.fb_unlock_power_icon;

        ui_title_icon_desc.CallUiFeedback(localizedTitle, desc, icon, Color.white);
        FmodWrapper.Wrapper.playGlobalEmitter("new_skill_unlock");
    }
    public void callPowerUpgrade(GameplayFeaturePower feature) {
        string localizedTitle = GetTypeSentenceLocalized(MetaType.power);
        SignatureTiny tinyPower = feature.ToTinySignature();
        string desc = tinyPower.Power_Upgrade_Desc;
        Sprite icon = tinyPower.fb_upgrade_power_icon;

        ui_title_icon_desc.CallUiFeedback(localizedTitle, desc, icon, Color.white);
        FmodWrapper.Wrapper.playGlobalEmitter("skill_upgrade");
    }
    public void callTiny(SignatureTiny tiny) {
        string localizedTitle = GetTypeSentenceLocalized(tiny.getDiscoveryType());
        // Every tiny shows the same fixed localized description; only the icon comes from the tiny
        // itself.
        string tinyDesc = TiniesLocalizationQuery.extractLocalization("ui_discov_new_merlie_desc");

        // Merlie UI / Console Event
        ui_title_icon_desc.CallUiFeedback(localizedTitle, tinyDesc, tiny.ui.getDefaultIcon(), Color.white);
        FmodWrapper.Wrapper.playGlobalEmitter("merlie_unlock");
    }
    /// <summary>
    /// The two flags are independent, so one call can show both reveals, either one, or neither.
    /// </summary>
    public void callMapReveal(bool carto, bool obs) {
        if (carto) {
            string localizedTitle = GetTypeSentenceLocalized(MetaType.map);
            ui_reveal_carto.CallUiFeedback(localizedTitle, Color.white);
        }
        if (obs) {
            // Uses the same localization key as callUnlockMapIcon, but shows it on the dedicated
            // observator widget.
            string observatorTitle = TiniesLocalizationQuery.extractLocalization("ui_discov_new_obsicon");
            ui_reveal_observator.CallUiFeedback(observatorTitle, Color.white);
        }
    }
    /// <summary>
    /// Marked Obsolete; it shows the observator text on the generic title-only banner.
    /// </summary>
    [Obsolete]
    public void callUnlockMapIcon() {
        string localizedTitle = TiniesLocalizationQuery.extractLocalization("ui_discov_new_obsicon");
        ui_title_solo.CallUiFeedback(localizedTitle, Color.white);
    }
    public void callUnlockOrnament() {
        string localizedTitle = TiniesLocalizationQuery.extractLocalization("ui_discov_new_ornament");
        ui_title_solo.CallUiFeedback(localizedTitle, Color.white);
    }
    // generic one
    public void UnlockVillageItem(MetaType metaType) {
        // Any MetaType is accepted. Types without a case in GetTypeSentenceLocalized log a message
        // and resolve the fallback key.
        string localizedTitle = GetTypeSentenceLocalized(metaType);
        ui_title_solo.CallUiFeedback(localizedTitle, Color.white);
    }
    public void callVista(OisterPanorama pano) {
        string localizedTitle = GetTypeSentenceLocalized(MetaType.vista);
        ui_title_solo.CallUiFeedback(localizedTitle, Color.white);
    }
    public void callHappinessLevelUp() {
        // The text comes from the "village_levelup" key rather than from a MetaType.
        string localizedTitle = TiniesLocalizationQuery.extractLocalization("village_levelup");
        ui_title_solo.CallUiFeedback(localizedTitle, Color.white);
    }

    /// <summary>
    /// Give the item in parameter, will animate the item number by 1 based on its database value<br/>
    /// Database Fossils and Ingredients should already be incremented when calling this method
    /// </summary>
    public void callTrinket(SignatureEncyclopedia item) {
        // A null item only logs an error and shows nothing.
        if (item == null) {
            Debug.LogError("callTrinket	no item given", this);
            return;
        }
        ui_notif_count.OnNewItemCollected(item);
    }

    // Image Cairns
    [Header("Cairn Sprite")]
    public Sprite cairn_img;

    /// <summary>
    /// Cairns use the inspector sprite cairn_img and an empty body text, and call the
    /// CallUiFeedback overload without a color.
    /// </summary>
    public void callCairnDiscovery() {
        var localizedTitle = GetTypeSentenceLocalized(MetaType.cairn);
        ui_title_icon_desc.CallUiFeedback(localizedTitle, string.Empty, cairn_img);
        FmodWrapper.Wrapper.playGlobalEmitter("cairn");
    }

    public void callBiome(TinyBiome biome) {
        // The biome widget handles display itself; HideBiome is its only counterpart here.
        ui_biome.call(biome);
    }
    public void HideBiome() {
        ui_biome.hide();
    }
    #region Utilities Functions
    /// <summary>
    /// A static lookup, so other classes can reuse the same headings without an instance.
    /// </summary>
    public static string GetTypeSentenceLocalized(MetaType discoveryTypes) {
        // Stays as the key when no case matches, so the lookup still runs with this string.
        string key = "MetaType missing";
        switch (discoveryTypes) {
            // Announce item unlocked or collected
            case MetaType.tiny:
                key = "ui_discov_new_merlie";
                break;
            case MetaType.artefact:
                key = "ui_discov_new_artefact";
                break;
            case MetaType.ingredient:
                key = "ui_discov_new_ingredient";
                break;
            case MetaType.treasure:
                // treasure is worded as an oddity.
                key = "ui_discov_new_oddity";
                break;
            case MetaType.fossil:
                key = "ui_discov_new_fossil";
                break;
            // Announce mecanic unlocked
            case MetaType.vanguardia:
                key = "ui_discov_new_vanguardia";
                break;
            case MetaType.map:
                key = "ui_discov_new_map";
                break;
            case MetaType.cairn:
                key = "ui_discov_new_cairn";
                break;
            case MetaType.vista:
            // panorama falls through to vista and shares its heading.
            case MetaType.panorama:
                key = "ui_discov_new_vista";
                break;
            case MetaType.flower:
                key = "ui_discov_new_flower";
                break;
            case MetaType.seed:
                key = "ui_discov_new_seed";
                break;
            case MetaType.sculpture:
                key = "ui_discov_new_sculpture";
                break;
            case MetaType.power:
                key = "ui_discov_new_power";
                break;
            // Unknown types and MetaType.none share this branch: they log the type and keep the
            // fallback key.
            default:
            case MetaType.none:
                Debug.Log("localization_uid missing for " + discoveryTypes);
                break;
        }
        // The lookup runs for every path, including the fallback key.
        return TiniesLocalizationQuery.extractLocalization(key);
    }
    #endregion

    #region Fossil
    /// <summary>
    /// The prompt that callFossil fills and opens.
    /// </summary>
    [Header("Fossil")]
    [SerializeField] UiHintPromptFossil fossilCollectedPrompt;
    #endregion
}
