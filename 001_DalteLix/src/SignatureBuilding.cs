/*
 * Building signature that carries the visual palette, placement rules, the landlord tiny and
 * localized activity dialog keys. It can say whether any instance exists, checking live buildables
 * first and then the factory. A static helper maps a gameplay power to its building signature
 * through GuardianData.
 */
using System.Buffers.Text;
using UnityEngine;
using DalteLix.Map;
using Cinemachine;
using System.Runtime.CompilerServices;
using DalteLix.Chronos;
using static EncyclopedicData;
using static TiniesLanguages;
using System;

[CreateAssetMenu(menuName = "Lanravex/Signatures/building", order = 1)]
public class SignatureBuilding : SignatureBuildable
{
  [Header("visual design")]
  public Color tintDefault;
  public DataColorPalette palette = null;
  public Sprite icon = null;
  public SignatureVariant[] variants;

  [Header("placement")]
  public bool canBeRemoved;
  public bool canHaveMultipleInstances = false;

  [Header("village")]
  public string hintAfterConstruction = null;

  [Tooltip("le merlie landlord de ce bat")]
  public SignatureTiny landlord;

  [Serializable]
  public struct TinyActivity
  {
    [LocalizationAttribute(SheetIdentity.chara)] public string stump_activity_prologue;
    [LocalizationAttribute(SheetIdentity.chara)] public string stump_activity_first;
    [LocalizationAttribute(SheetIdentity.chara)] public string stump_activity_no_content;
    [LocalizationAttribute(SheetIdentity.chara)] public string stump_activity_intro;
    [LocalizationAttribute(SheetIdentity.chara)] public string stump_activity;
    [LocalizationAttribute(SheetIdentity.chara)] public string stump_activity_fail;
    [LocalizationAttribute(SheetIdentity.chara)] public string stump_activity_exit;
    [LocalizationAttribute(SheetIdentity.chara)] public string stump_activity_disabled;
    [LocalizationAttribute(SheetIdentity.chara)] public string stump_activity_allCollected;
  }

  [Header("dialogs:village")]
  public TinyActivity dialog_activity = new TinyActivity();

  #region static functions
  public bool InstancePresence
  {
    get
    {
      // Live buildables in the TinyFacebook group are checked first by reference to this
      // signature.
      foreach (OisterBuildable instance in TinyFacebook.getGroup<OisterBuildable>())
      {
        if (instance.signature == this)
        {
          return true;
        }
      }
      // Falls back to the factory browse on this identity, which covers instances not found in the
      // live group.
      return SignatureFactory.browse(Identity) != null;
    }
  }

  /// <summary>
  /// Resolves the power to a building signature, then looks it up again by sub through
  /// GuardianData. A missing signature first logs an error and then leads to
  /// NotImplementedException, because the sub stays null.
  /// </summary>
  public static SignatureBuilding getSignPower(GameplayFeaturePower pwr)
  {
    string tmp = null;
    SignatureBuilding sgn = GuardianData.Instance.powers.GetBuildingSignByPower(pwr);
    if(sgn == null)
    {
      Debug.LogError("no building signature found for pwr : "+ pwr);
    }
    else { tmp = sgn.IdentitySub; }
    if ( string.IsNullOrEmpty(tmp) )
    {
      throw new System.NotImplementedException("can't get buildling of pwr : " + pwr);
    }else { return GetSignatureBySub(tmp); }
  }

  static SignatureBuilding GetSignatureBySub(string sub)
  {
    // Looks the signature up by meta building together with the sub.
    return GuardianData.Instance.getSignature<SignatureBuilding>(MetaType.building, sub);
  }
  #endregion
}
