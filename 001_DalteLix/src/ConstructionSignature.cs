/*
 * Maps a saved generated-object record to a scaffold pool object: the identity sub picks the
 * ladder or platform signature and the saved variant is extracted from it. Platforms is checked
 * last, so it wins when both share a sub, and an unknown sub yields null.
 */
using fwp;
using UnityEngine;
using fwp.save;

[System.Serializable]
public class ConstructionSignature
{
    [Header("scafold")]
    public SignatureScafold platforms;
    public SignatureScafold ladders;

    public IFactoryRandomPoolObject getPoolObject(RandomPoolFactoData genObjData)
    {
        IFactoryRandomPoolObject apo = null;
        TinyIdentity tid = genObjData.tid;
        if (tid.sub == ladders.IdentitySub)
        {
            apo = ladders.extractSpecific(genObjData.variant);
        }
        if (tid.sub == platforms.IdentitySub)
        {
            apo = platforms.extractSpecific(genObjData.variant);
        }
        return apo;
    }
}
