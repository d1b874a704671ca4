/*
 * Asset listing, per factory, the candidate names that BenchSpawner cycles through using
 * factoIndex and candidIndex.
 */
using UnityEngine;

using fwp.industries;
[CreateAssetMenu(menuName = "Lanravex/Benchmark/new facto signatures[]", order = 1)]
public class DataFactorySignatures : ScriptableObject
{
    [System.Serializable()]
    public struct FacSignature {
        public string facto;
        public string[] candidates;
        public IFactory factoryInstance;

        /// <summary>
        /// FacSignature is a struct, so call this on signatures[i] itself; called on a copy, the
        /// factory is not kept in the array.
        /// </summary>
        public void assign<T> () where T : IFactory
        {
            factoryInstance = FactoriesMgr.getFactory<T>();
        }
    }
    public FacSignature[] signatures;

    public void fetchs() {
        for (int i = 0; i < signatures.Length; i++)
        {
            var curSig = signatures[i];
        }
    }
    
}
