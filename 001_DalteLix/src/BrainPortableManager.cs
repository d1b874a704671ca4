/*
 * A saved global feature that hands out one shared portable brain for each sub-meta-type and
 * records whether that portable has been put in place. The first request for a type browses the
 * factory, creating the brain if needed. It then registers the brain, adds a not-in-place flag,
 * waits until the brain is ready, dematerializes it and parks it in the bucket. Later requests
 * return the registered brain once it is ready. The registry and factory are NonSerialized, unlike
 * the key and flag lists. initMissingData creates any that are null and must run before a request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DalteLix.Factory;
using DalteLix.Singleton;
using UnityEngine;



[Serializable]
public class BrainPortableManager : GlobalFeature
{
    
    #region bag

    /// <summary>
    /// With no blob in the active save, a new manager is built on each access and is not kept by
    /// this getter.
    /// </summary>
    public static BrainPortableManager instance => SaveMgr.SaveActive.getBlob<BrainPortableManager>() ?? new BrainPortableManager();

    
    [NonSerialized] private FactoryPortable factory;
    
    [NonSerialized] private Dictionary<string, BrainPortable> registry;
    
    
    public Type GetFactoryType() => typeof(FactoryPortable);

    public override void initMissingData()
    {
        if (factory == null) factory = FactoryPortable.get();
        
        if (registry == null) registry = new Dictionary<string, BrainPortable>();
        
        if (storableKeys == null) storableKeys = new List<string>();
        if (storableValues == null) storableValues = new List<bool>();

    }
    
    
    public override void resetData()
    {
        registry?.Clear();
        storableKeys?.Clear();
        storableValues?.Clear();
    }

    #endregion
    
    
    #region crud
    
    public IEnumerator GetPortableOfSubMetaType(string subMetaType, Action<BrainPortable> onCompletion)
    {
        // The key indexes both the registry and the storage lists, so null and empty keys are
        // refused first.
        if(      string.IsNullOrEmpty(     subMetaType)) throw new ArgumentNullException(nameof(subMetaType));
        if (false == registry.TryGetValue( subMetaType, out BrainPortable brain))
        {
            brain = factory.browse(subMetaType,orCreate: true);
            
            registry.Add(subMetaType, brain);
            
            // An existing key keeps its flag, so a type already marked in place stays marked when
            // its brain is registered again.
            if (false == storableKeys.Contains(subMetaType))
            {
                storableKeys.Add(subMetaType);
                // Keys and flags are parallel lists, where storableValues[i] belongs to
                // storableKeys[i], so both are appended together.
                storableValues.Add(false);
            }
            // The brain must be ready before it is dematerialized and bucketed; onCompletion runs
            // only after both.
            yield return new WaitUntil(() => brain.IsReadyDelayed);
            
            brain.dematerialize();
            
            brain.moveToBucket();
        }      
        else
        {
            yield return new WaitUntil(() => brain.IsReadyDelayed);
            // An already registered brain is still awaited until ready, and one more frame passes
            // before the callback, even if it was ready at once.
            yield return null;
        }
        
        onCompletion(brain);
    }
    
    public async UniTask<BrainPortable> GetPortableOfSubMetaType(string subMetaType)
    {
        if(      string.IsNullOrEmpty(     subMetaType)) throw new ArgumentNullException(nameof(subMetaType));
        if (false == registry.TryGetValue( subMetaType, out BrainPortable brain))
        {
            brain = factory.browse(subMetaType,orCreate: true);
            
            registry.Add(subMetaType, brain);
            
            if (false == storableKeys.Contains(subMetaType))
            {
                storableKeys.Add(subMetaType);
                storableValues.Add(false);
            }
            await UniTask.WaitUntil(() => brain.IsReadyDelayed);
            
            brain.dematerialize();
            
            brain.moveToBucket();
        }      
        else
        {
            // Unlike the coroutine, a brain that is already ready is returned at once; only a
            // brain that is not ready waits and then skips one frame.
            if (false == brain.IsReadyDelayed)
            {
                await UniTask.WaitUntil(() => brain.IsReadyDelayed);
                await UniTask.DelayFrame(1);
            }
        }

        return brain;
    }

    #endregion
    
    
    
    #region storage

    private List<string> storableKeys;
    
    private List<bool> storableValues;

    
    /// <summary>
    /// The type must already have a storage entry from an earlier request; otherwise IndexOf gives
    /// -1 and the list indexer throws.
    /// </summary>
    public void MarkPortableAsInPlace(string subMetaType) => storableValues[          storableKeys.IndexOf(subMetaType)] = true;

    public bool IsPortableInPlace(string subMetaType)
    {
        int i = storableKeys.IndexOf(subMetaType);
        // A type never requested reads as not in place.
        if (i < 0) return false;
        return storableValues[i];
    }

    #endregion


    #region spew
    public override string stringify()
    {
        string s = base.stringify();
        
        if (registry != null) s += $" registry x{registry.Count}";

        if (storableValues != null)
        {
            s += $" storables x{storableValues.Count}";
            for (int i = 0; i < storableValues.Count; i++)
            {
                s += $"\n  L {storableKeys[i]} = {storableValues[i]}";
            }
        }

        return s;
    }

    #endregion
    
    
}
