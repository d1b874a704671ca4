/*
 * Creates one shared Facebook the first time Instance is read, and drops it whenever
 * Engine.Resetting fires, so the next read builds an empty registry.
 */
using UnityEngine.StandIn;

namespace fwp.industries.facebook
{
    /// <summary>
    /// Holds the shared Facebook.
    /// </summary>
    public static class IndusReferenceMgr
    {
        static Facebook instance;

        static IndusReferenceMgr()
        {
            Engine.Resetting += () => instance = null;
        }

        public static Facebook Instance
        {
            get
            {
                if (instance == null) instance = new Facebook();
                return instance;
            }
        }
    }
}
