/*
 * contextStartup starts the wait once. IsBusy stays true until every scene in SceneManager is
 * loaded and one more frame has passed, and then started becomes true. initCheck reports started.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the engine context once: busy until every opened scene is loaded, then started.
/// </summary>
public static class EngineStartup
{
    static bool started;

    public static bool IsBusy { get; private set; }

    public static bool initCheck()
    {
        return started;
    }

    public static void contextStartup()
    {
        // Calls made while busy or after the start do nothing.
        if (started || IsBusy)
            return;

        IsBusy = true;
        execStartup().Forget();
    }

    static async UniTaskVoid execStartup()
    {
        await UniTask.WaitUntil(areScenesLoaded);
        // One extra frame after the scenes are loaded, before the context counts as started.
        await UniTask.NextFrame();

        started = true;
        IsBusy = false;
        Debug.Log(Time.frameCount + "@engine.startup : context started");
    }

    static bool areScenesLoaded()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (!SceneManager.GetSceneAt(i).isLoaded)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Runs at the start of each play session, so both flags begin false even when statics survive
    /// between sessions.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void resetStatics()
    {
        started = false;
        IsBusy = false;
    }
}
