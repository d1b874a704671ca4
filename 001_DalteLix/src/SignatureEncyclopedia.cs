/*
 * Defines the factory layer of signatures and its encyclopedia layer. SignatureFactory maps a meta
 * type to a factory instance or type, and drives browsing and asynchronous extraction through it.
 * SignatureEncyclopedia adds UI, biome and unlock quantity data, and when unlocked it cascades to
 * dependent items. Its factory type is always derived from the meta, and derived classes cannot
 * override it.
 */
using Cysharp.Threading.Tasks;
using fwp.industries;
using System;
using System.Collections.Generic;
using UnityEngine;


public abstract class SignatureEncyclopedia : SignatureFactory
{
  [TextArea]
  [SerializeField] private string comment = null;

  #region enc/data ui facade
  public SignatureUi ui = null;
  public TinyBiome biome;

  public virtual string getDiscoveryTypeName()
  {
    return identity.meta.ToString();
  }

  public virtual MetaType getDiscoveryType()
  {
    return identity.meta;
  }
  #endregion
  #region resolver for unlockquantity in SaveViewEncyclopedia

  [Tooltip("combien d'instance il faut ramasser pour le debloquer dans l'encyclo")]
  public int unlockQuantity = 1;
  #endregion
  #region resolver envrionment

  // Unlock Management:
  public bool autoAddDependenciesItems = true;

  /// <summary>
  /// Items to add when this sign is unlocked ; 
  /// see @Indexor.ItemOfTinyEncounter.setSignature
  /// </summary>
  public List<SignatureEncyclopedia> unlockedItems = new List<SignatureEncyclopedia>();
  public bool HasUnlockDependencies
  {
    get
    {
      if (unlockedItems.Count <= 0)
        return false;
      return unlockedItems.Count > 0;
    }
  }

  /// <summary>
  /// Reference comparison on each entry; a null list returns false.
  /// </summary>
  public bool hasDependency(SignatureEncyclopedia sign)
  {
    if (unlockedItems == null)
      return false;
    foreach (SignatureEncyclopedia item in unlockedItems)
    {
      if (item == sign)
        return true;
    }
    return false;
  }

  /// <summary>
  /// Does nothing without dependencies or with auto-add off. Null entries only warn and a self
  /// entry logs an error, so in both cases the loop continues to the remaining items.
  /// </summary>
  public void doUnlockDependencies()
  {
    if (!HasUnlockDependencies)
      return;

    if (!autoAddDependenciesItems)
      return;

    foreach (SignatureEncyclopedia addableItem in unlockedItems)
    {
      // null ref
      if (addableItem == null)
      {
        Debug.LogWarning("item is null in unlockedItems[] ? " + this, this);
        continue;
      }
      // too obviouc inloop
      if (addableItem == this)
      {
        Debug.LogError("INFLOOP, remove self ref in dependencies", this);
        continue;
      }

      // finally:
      Encyclopedia.Instance.AddItem(addableItem);
    }
  }

  /// <summary>
  /// Sealed so encyclopedia signatures always get their factory type from their meta.
  /// </summary>
  public sealed override Type getFactoryType()
  {
    return getFactoryTypeFromMeta();
  }

  /// <summary>
  /// Same reference first, then identity equality; two distinct assets with equal identities
  /// compare true.
  /// </summary>
  public bool compare(SignatureEncyclopedia sign)
  {
    if (sign == this)
      return true;
    if (sign.identity.compare(identity))
      return true;
    return false;
  }


  #endregion
}


public abstract class SignatureFactory : DataSignature
{
  public abstract Type getFactoryType();
  protected Type getFactoryTypeFromMeta()
  {
    return getFactoryTypeByMeta(IdentityMeta);
  }

  #region factory/browsing facade utils
  /// <summary>
  /// Looks up the factory for the meta and browses it by sub, casting the result to
  /// iTiniesFactoryObject.
  /// </summary>
  public static iTiniesFactoryObject browse(TinyIdentity tid)
  {
    return (iTiniesFactoryObject)getFactoryByMeta(tid.meta).browse(tid.sub);
  }
  /// <summary>
  /// Warn : contextual act of "extracting" elsewhere than forrest,
  /// it means "instance" in the present forest won't be destroyed
  /// So be cautious of object lost as well as UNIQUE <see cref="TinyIdentity"/> of instances
  /// in old&new forest that must become two distinct objects
  /// </summary>
  public static async UniTask extractAsync(TinyIdentity tid,Action<TiniesPresence> onPresence)
  {
    // The factory call is not awaited; completion is detected through the callback setting tmp.
    IFactory factory = getFactoryByMeta(tid.meta);
    TiniesPresence tmp = null;
    factory.extractAsync(tid.sub, (elmt) =>
    {
      tmp = elmt as TiniesPresence;
    });
    // Waits until the callback delivers a TiniesPresence; a result of any other type leaves tmp
    // null and this keeps waiting.
    await UniTask.WaitUntil(() => tmp != null);
    TiniesObject trace = tmp;
    if (trace != null)
    {
      // Waits for a second readiness flag, so onPresence receives an object that is ready to use.
      await UniTask.WaitUntil(() => trace.IsReadyDelayed);
    }

    onPresence?.Invoke(tmp);
  }
  #endregion
  /// <summary>
  /// Return THE matching factory; use with caution : one primetype(meta) can hold multiple types of factories
  /// meta[scrapling] <= scrapling.normal || scrapling.prime || scrapling.onetime...
  /// </summary>
  public static IFactory getFactoryByMeta(MetaType meta)
  {
    // Ingredient and artefact factories come from FactoriesMgr, while the others come from their
    // own get(). None returns null, and any other meta throws.
    switch (meta)
    {
      case MetaType.none:
        return null;
      case MetaType.tiny:
        return FactoryTiny.get();
      case MetaType.building: return FactoryBuilding.get();
      case MetaType.flower: return FactoryFlower.get();
      case MetaType.sculpture: return FactorySculpture.get();

      case MetaType.ingredient:
        return FactoriesMgr.getFactory<FactoryTrinket>();

      case MetaType.artefact:
        return FactoriesMgr.getFactory<FactoryArtefact>();

      default:
        throw new System.NotImplementedException("no factory for meta ? " + meta);
    }

  }

  /// <summary>
  /// Must stay in step with getFactoryByMeta: a meta added to one switch needs the matching case in
  /// the other.
  /// </summary>
  public static Type getFactoryTypeByMeta(MetaType meta)
  {
    // [IMPORTANT] : it must work w/o instantiating singletons
    switch (meta)
    {
      case MetaType.none:
        return null;
      case MetaType.tiny:
        return typeof(FactoryTiny);
      case MetaType.building:
        return typeof(FactoryBuilding);
      case MetaType.flower:
        return typeof(FactoryFlower);
      case MetaType.sculpture:
        return typeof(FactorySculpture);

      case MetaType.ingredient:
        return typeof(FactoryTrinket);

      case MetaType.artefact:
        return typeof(FactoryArtefact);

      default:
        throw new System.NotImplementedException("can't find matching factory type of meta : " + meta);
    }

  }
}
