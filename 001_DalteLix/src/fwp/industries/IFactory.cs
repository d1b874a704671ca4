using Cysharp.Threading.Tasks;
using System;
using fwp.industries.facebook;

namespace fwp.industries
{
    /// <summary>
    /// A factory seen without its product type: products are handed as iFactoryObject, and one of
    /// another type counts as none.
    /// </summary>
    public interface IFactory
    {
        iFactoryObject browse(string uid);
        UniTask extractAsync(string uid, Action<iFactoryObject> onPresence);

        void inject(iFactoryObject candid);
        void recycle(iFactoryObject candid);
        void recycleAll();
        void destroy(iFactoryObject candid);
    }
}
