using UnityEngine;
using fwp.industries;
using DalteLix.Singleton;
using Cysharp.Threading.Tasks;

/// <summary>
/// collection de building
/// Un building bine
/// </summary>
public class FactoryBuilding : FactoryResources<OisterBuilding>
{
    /// <summary>
    /// Resource folder that buildings are loaded from.
    /// </summary>
    protected override string getObjectPath() { return "buildable/building"; }

    public static FactoryBuilding get()
    {
        return FactoriesMgr.getFactory<FactoryBuilding>();
    }
}
