using fwp.industries;
using DalteLix.Singleton;

/// <summary>
/// collection d'artefact
/// Un artefact bine
/// </summary>
public class FactoryArtefact : FactoryResources<OisterArtefact>
{
    //--------------------------------------------------
    //----- GET

    /// <summary>
    /// Factory Getter
    /// Useful Getter to the FactoryModsManager
    /// </summary>
    /// <returns>reference instance of FactoriesMgr</returns>
    public static FactoryArtefact get()
    {
        // Resolves the shared instance through FactoriesMgr instead of keeping a static of its
        // own.
        return FactoriesMgr.getFactory<FactoryArtefact>();
    }

    /// <summary>
    /// Resource folder that artefacts are loaded from.
    /// </summary>
    protected override string getObjectPath() { return "artefact"; }
}
