using fwp.industries;
using DalteLix.Singleton;

/// <summary>
/// collection de sculpture
/// Un sculpture bine
/// </summary>
public class FactorySculpture : FactoryResources<OisterSculpture>
{
    /// <summary>
    /// Resource folder that sculptures are loaded from.
    /// </summary>
    protected override string getObjectPath() { return "buildable/sculpture"; }

    public static FactorySculpture get()
    {
        return FactoriesMgr.getFactory<FactorySculpture>();
    }
}
