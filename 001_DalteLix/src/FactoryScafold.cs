using fwp.industries;
using DalteLix.Singleton;

/// <summary>
/// collection de scafold
/// Un scafold bine
/// </summary>
public class FactoryScafold : TiniesFactory<iOisterScafold>
{
    //--------------------------------------------------
    //----- GET

    /// <summary>
    /// Factory Getter
    /// Useful Getter to the FactoryModsManager
    /// </summary>
    /// <returns>reference instance of FactoriesMgr</returns>
    public static FactoryScafold get()
    {
        return FactoriesMgr.getFactory<FactoryScafold>();
    }

    /// <summary>
    /// Resource folder that scafolds are loaded from.
    /// </summary>
    protected override string getObjectPath() { return "scafolds"; }
}
