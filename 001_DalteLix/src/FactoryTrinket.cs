using fwp.industries;
using DalteLix.Singleton;

public class FactoryTrinket : TiniesFactory<OisterTrinket>
{

    //--------------------------------------------------
    //----- GET

    /// <summary>
    /// Factory Getter
    /// Useful Getter to the FactoryModsManager
    /// </summary>
    /// <returns>reference instance of FactoriesMgr</returns>
    public static FactoryTrinket get()
    {
        return FactoriesMgr.getFactory<FactoryTrinket>();
    }

    /// <summary>
    /// Same folder the encyclopedia randomizer reads trinket sprites from.
    /// </summary>
    protected override string getObjectPath() { return "trinket"; }
}
