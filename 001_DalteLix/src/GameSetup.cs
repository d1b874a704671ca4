/*
 * Records in a static flag that a setup object has awoken, then drives startup as a coroutine.
 * Start subscribes to Buzz, waits until frame 11 and then for a steady framerate, locks the
 * cursor, and runs the subclass's delayed coroutine before its synchronous setup. The current step
 * is stored by setBuzz and reported through stringifyBeeState.
 */
using fwp.buzz;
using UnityEngine;
using System.Collections;

public abstract class GameSetup : MonoBehaviour, iBeeDyn
{
    /// <summary>
    /// Set in Awake and never reset here, so it stays true after the object is destroyed.
    /// </summary>
    private static bool existed = false;
    public static bool Existed => existed;

    string _beeState;

    void Awake()
    {
        existed = true;
    }

    private IEnumerator Start()
    {
        Buzz.instance.sub(this, false);
        setBuzz("wait.frameCount");
        yield return new WaitUntil(() => Time.frameCount > 10);
        setBuzz("wait.stability");
        yield return WaitForStableFramerate();

        PrecheckMgr.lockCursor();
        // The subclass coroutine must finish before doGameSetup runs.
        yield return execDelayGameSetup();
        doGameSetup();
    }

    /// <summary>
    /// Counts consecutive frames faster than 1/minFps seconds, and any slower frame resets the
    /// count. With the defaults, it needs 10 frames in a row each under 0.1 s.
    /// </summary>
    public static IEnumerator WaitForStableFramerate(
        float minFps = 10f,
        int sampleCount = 10
    )
    {
        Terbosity.flow("game.setup", "wait : framerate stability");
        int stableFrames = 0;
        while (stableFrames < sampleCount)
        {
            if (Time.deltaTime < (1f / minFps))
                ++stableFrames;
            else
                stableFrames = 0;

            yield return null;
        }
    }

    protected abstract IEnumerator execDelayGameSetup();

    protected abstract void doGameSetup();

    private void OnDestroy()
    {
        Buzz.instance.unsub(this);
    }

    public void log(string msg)
    {
        Debug.Log("boot:" + msg, this);
    }
    public string stringifyBeeState()
    {
        return _beeState;
    }

    public void setBuzz(string msg)
    {
        _beeState = msg;
    }
    public void clearBuzz()
    {
        _beeState = null;
        // Unsubscribes here as well, so a cleared setup stops being polled before OnDestroy.
        Buzz.instance.unsub(this);
    }
}
