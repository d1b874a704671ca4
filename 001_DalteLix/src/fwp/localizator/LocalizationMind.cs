using UnityEngine;

namespace fwp.localizator
{
    /// <summary>
    /// Base of the localization minds; Verbose turns on the logs of all of them.
    /// </summary>
    public abstract class LocalizationMind
    {
        public static bool Verbose;

        protected void log(string msg)
        {
            if (!Verbose) return;
            Debug.Log("loca." + GetType().Name + ": " + msg);
        }
    }
}
