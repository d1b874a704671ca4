/*
 * Turns a saved generated-object record into a pool object by matching its identity sub against
 * four ornament signatures, and declares a serializable set of variant arrays for each ornament
 * kind.
 */
using UnityEngine;

[System.Obsolete]
public class ConstructionOrnaments : MonoBehaviour
{
    [Header("ornament")]
    public SignatureOrnament garlands;
    public SignatureOrnament lamps;
    public SignatureOrnament mobiles;
    public SignatureOrnament bazars;

    /// <summary>
    /// Every check runs with no early return, so if several signatures share a sub the last one
    /// checked (lamps) wins; a sub that matches none returns null.
    /// </summary>
    public IFactoryRandomPoolObject getPoolObject(RandomPoolFactoData genObjData)
    {
        IFactoryRandomPoolObject apo = null;
        var tid = genObjData.tid;
        if (tid.sub == garlands.IdentitySub)
        {
            apo = garlands.extractSpecific(genObjData.variant);
        }
        if (tid.sub == bazars.IdentitySub)
        {
            apo = bazars.extractSpecific(genObjData.variant);
        }
        if (tid.sub == mobiles.IdentitySub)
        {
            apo = mobiles.extractSpecific(genObjData.variant);
        }
        if (tid.sub == lamps.IdentitySub)
        {
            apo = lamps.extractSpecific(genObjData.variant);
        }

        return apo;
    }
}

[System.Serializable]
public class OrnamentVariantsSet {
    public int[] garlandVariants;
    public int[] mobileVariants;
    public int[] lampVariants;
    public int[] bazarVariants;
}
