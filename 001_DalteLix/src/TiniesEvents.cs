/*
 * Static game-wide constants and helpers. The platform and profiling checks delegate to other
 * classes. logFlowStep writes a highlighted log line tagged with the frame count and records the
 * message in DebugTiniesEvents. execDeepProfilWait is a coroutine that waits three seconds only
 * when deep profiling is enabled.
 */
using fwp.halpers;
using System.Collections;
using DalteLix.Tico;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using static EngineBoot;
using static UnityEngine.Debug;


public static class TiniesEvents
{
    public const int UNLOCK_QUANTITY = 3;

    public const string scene_resources_facto = "resource-facto";

    public const string GroundLayerName = "ground";
    public const string CeilingLayerName = "ground";

    public static bool isSwitch() {
        return HalperNatives.isSwitch();
    }

    public static bool hasWatermark () {
        return false;
    }

    public static void logFlowStep(string msg) {
        // At frame 120, for example, the line reads "120@FLOW" followed by the message in bold
        // tags.
        Debug.Log(" ============= " + Time.frameCount.ToString() + "@FLOW <b>" + msg + "</b> =========== ");
        DebugTiniesEvents.instance.addEvent(msg);
    }


    public static bool IsDeepProfilingEnabled() {
        return EngineBoot.IsDeepProfilingEnabled();
    }

    public static IEnumerator execDeepProfilWait()
    {
        if(!IsDeepProfilingEnabled())
        {
            // Ends the coroutine at once, so callers that yield on it continue without delay.
            yield break;
        }

        UnityEngine.Debug.Log("DF:3000:     BEFORE miome stream");
        yield return new WaitForSeconds(3);
    }
}
