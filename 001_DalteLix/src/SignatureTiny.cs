/*
 * Signature data for a tiny character: its building, power icons, recipe, portrait and village
 * dialogue keys. It exposes itself to selectors through getSignature and getUiData. The job is the
 * identity sub: overrideJob rewrites the sub and forces meta tiny, and isJob compares against it.
 */
using System.Buffers.Text;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/tiny", order = 1)]
public class SignatureTiny : SignatureAnimal, iSelectorItem
{
    [Header("job/bat")]
    public SignatureBuilding building;

    [Header("power unlock & upgrade")]
    public Sprite fb_unlock_power_icon;
    public Sprite fb_upgrade_power_icon;
    [SerializeField][Localization(TiniesLanguages.SheetIdentity.none)][Tooltip("when upgrade power of this merlie")] private string power_upgrade_uid;
    /// <summary>
    /// The localization key is parsed again on every read, so the text follows the current
    /// language.
    /// </summary>
    public string Power_Upgrade_Desc { get {
        return TiniesLocalizationQuery.extractParsed(power_upgrade_uid);
    } }

    [Header("Vestiaire")]
    public bool vestiaire;
    public Sprite ui_icon_job;

    [Header("Recipe")]
    [SerializeField] private SignatureRecipe _recipe;
    public SignatureRecipe recipe { get => _recipe;  }

    /// <summary>
    /// False when no recipe is assigned or when the assigned recipe is deprecated.
    /// </summary>
    public bool HasRecipe => recipe != null && !recipe.IsDeprecated;

    [Header("UI")]
    [SerializeField] private GameObject _portrait;
    public GameObject portrait {get => _portrait; }

    
    [Header("village")]
    [Tooltip("when merlie is homeless")]
    [Localization(TiniesLanguages.SheetIdentity.chara)] public string talk_waiting_homeless;
    [Tooltip("first time talking to this merlie")]
    [Localization(TiniesLanguages.SheetIdentity.chara)] public string talk_meeting_first;

    public void overrideJob(string job)
    {
        identity.meta = MetaType.tiny;
        identity.sub = job;
    }

    public DataSignature getSignature()
    {
        return this;
    }

    public SignatureUi getUiData()
    {
        return ui;
    }

    public bool isJob(string job)
    {
        return isSub(job);
    }

    public static SignatureTiny GetDataBySub(string sub)
    {
        // Looks up the signature registered under meta tiny with this sub.
        return GuardianData.Instance.getSignature<SignatureTiny>(MetaType.tiny, sub);
    }

    public static BrainCritterTiny browse(string job)
    {
        // Returns the first BrainCritterTiny in the group whose signature matches the job, or
        // null.
        foreach (var merlie in TinyFacebook.getGroup<BrainCritterTiny>())
        {
            if (merlie.signature.isJob(job))
            {
                return merlie;
            }
        }
        return null;
    }
    
}
