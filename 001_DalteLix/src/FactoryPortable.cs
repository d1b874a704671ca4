/*
 * Factory for BrainPortable objects under the portables path, reached through get().
 */
using fwp.industries;
using DalteLix.Singleton;

public class FactoryPortable : TiniesFactory<BrainPortable>
{

    protected override string getObjectPath() { return "portables"; }

    public static FactoryPortable get()
    {
        return FactoriesMgr.getFactory<FactoryPortable>();
    }
}
