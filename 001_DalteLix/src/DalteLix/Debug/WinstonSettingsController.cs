/*
 * Copies the inspector-chosen level into Winston's global threshold when the component starts.
 */
using UnityEngine;

namespace DalteLix.Debug
{
    public class WinstonSettingsController : MonoBehaviour
    {
        [SerializeField] LogLevel logLevel = LogLevel.Info;

        void Start()
        {
            Winston.level = logLevel;
        }
    }
}
