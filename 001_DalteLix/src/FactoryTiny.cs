using fwp.industries;
using DalteLix.Singleton;

/// <summary>
/// collection de tiniers
/// Un tinier bine
/// </summary>
public class FactoryTiny : TiniesFactory<BrainCritterTiny>
{

    //--------------------------------------------------
    //----- GET

    /// <summary>
    /// Factory Getter
    /// Useful Getter to the FactoryModsManager
    /// </summary>
    /// <returns>reference instance of FactoriesMgr</returns>
    public static FactoryTiny get()
    {
        return FactoriesMgr.getFactory<FactoryTiny>();
    }

    /// <summary>
    /// Resource folder that tinies are loaded from.
    /// </summary>
    protected override string getObjectPath() { return "tiny"; }
}
