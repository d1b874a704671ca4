/*
 * Reports whether the running platform is the Switch.
 */
using UnityEngine;

namespace fwp.halpers
{
    public static class HalperNatives
    {
        public static bool isSwitch()
        {
            return Application.platform == RuntimePlatform.Switch;
        }
    }
}
