using Cysharp.Threading.Tasks;
using fwp.industries;
using UnityEngine;
using DalteLix.Singleton;


/// <summary>
/// collection de pot de flower
/// Un pot de flower bine
/// </summary>
public class FactoryFlower : FactoryResources<OisterFlower>
{
    /// <summary>
    /// Resource folder that flowers are loaded from.
    /// </summary>
    protected override string getObjectPath() { return "buildable/flower"; }

    public static FactoryFlower get()
    {
        return FactoriesMgr.getFactory<FactoryFlower>();
    }

}
