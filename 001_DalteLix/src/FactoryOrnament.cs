using fwp.industries;
using DalteLix.Singleton;

/// <summary>
/// collection d'ornament
/// Un ornament bine
/// </summary>
public class FactoryOrnament : TiniesFactory<OisterOrnament>
{
    //--------------------------------------------------
    //----- GET

    /// <summary>
    /// Factory Getter
    /// Useful Getter to the FactoryModsManager
    /// </summary>
    /// <returns>reference instance of FactoriesMgr</returns>
    public static FactoryOrnament get()
    {
        return FactoriesMgr.getFactory<FactoryOrnament>();
    }

    /// <summary>
    /// Resource folder that ornaments are loaded from.
    /// </summary>
    protected override string getObjectPath() { return "ornaments"; }
}
