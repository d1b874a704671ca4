/*
 * Turns explored items of one meta type into village items. Before each interactivity check, it
 * collects every signature unlocked by pages of meta_explo that is not yet in the encyclopedia.
 * The activity insists on expressing while that list is non-empty. A run adds each collected
 * signature to the encyclopedia with discovery feedback. On feature unlock, meta_village chooses
 * which village feature to unlock and which hint prompt to show; other meta types unlock nothing.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class OisterActivityTransformer : OisterActivityBuilding
{
    [SerializeField, Tooltip("le meta des elements qu'on trouve en explo")]
    MetaType meta_explo;
    [SerializeField, Tooltip("le meta de l'element transformé")]
    MetaType meta_village;
    [SerializeField]
    TicoutCallHintCardboard hint;

    protected override void onFeatureUnlocked()
    {
        base.onFeatureUnlocked();
        switch (meta_village)
        {
            case MetaType.flower:
                GlobalVillageFeatures.Instance.featsVillage.unlock(GameplayFeatureVillage.villageFlowers);
                // The shared hint component gets its uid just before Execute, so it shows the
                // prompt matching the unlocked feature.
                hint.hintUid = "prompt_feat_flower";
                hint.Execute();
                FmodWrapper.sfx_jingles_village_feature();
                break;
            case MetaType.sculpture:
                GlobalVillageFeatures.Instance.featsVillage.unlock(GameplayFeatureVillage.villageSculptures);
                hint.hintUid = "prompt_feat_sculpt";
                hint.Execute();
                FmodWrapper.sfx_jingles_village_feature();
                break;
            default:
                break;
        }
    }

    List<SignatureEncyclopedia> _unlocks = new List<SignatureEncyclopedia>();

    protected override void PrewarmInteractivityCheck()
    {
        base.PrewarmInteractivityCheck();
        // refreshInteractivity calls this before the interruption and override evaluations and
        // ReevalExpressivity, so those see a freshly rebuilt list.
        fetchUnlocks();
    }


    protected override bool EvalMustExpress()
    {
        if (_unlocks.Count > 0) return true;
        return base.EvalMustExpress();
    }

    private int fetchUnlocks()
    {
        _unlocks.Clear();

        var allPagesOfMetaType = Encyclopedia.Instance.GetPagesOfMetaType(meta_explo).ToList();

        foreach (EncyclopedicPage page in allPagesOfMetaType)
        {
            // Only pages with unlock dependencies contribute, and items already in the
            // encyclopedia are skipped, so a second pass after a run finds fewer entries.
            if (page.Signature.HasUnlockDependencies)
                foreach (SignatureEncyclopedia sign in page.Signature.unlockedItems)
                    if (!Encyclopedia.Instance.Contains(sign))
                        _unlocks.Add(sign);
        }

        return _unlocks.Count;
    }

    protected override IEnumerator ExecBuildingActivity()
    {
        // The list is not cleared here; it is rebuilt when ActivityEnded refreshes interactivity.
        foreach (SignatureEncyclopedia une in _unlocks)
        {
            Encyclopedia.Instance.AddItem(une);
            CommonUiMgr.instance.discoveryFeedback.callEncyclopedia(une);
        }

        yield return null;
    }

    public override string stringify()
    {
        string ret = base.stringify();
        ret += " META(explo):" + meta_explo;
        ret += "\nunlocks[" + _unlocks.Count + "]";
        foreach (SignatureEncyclopedia sign in _unlocks)
            ret += "\n> " + sign;
        return ret;
    }
}
