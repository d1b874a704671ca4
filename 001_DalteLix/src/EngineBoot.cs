using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The engine's boot component. IsBooting is true from its Awake until the boot is over: loading
/// specifics, wait while still loading, loading completed, then wait while still loading and
/// until the engine context is started (EngineStartup). The component then removes itself.
/// </summary>
public abstract class EngineBoot : MonoBehaviour
{
    static EngineBoot instance;

    public static bool IsBooting => instance != null;

    protected virtual void Awake()
    {
        instance = this;
    }

    IEnumerator Start()
    {
        yield return execLoadingSpecifics();

        while (isStillLoading())
            yield return null;

        onLoadingCompleted();

        while (isStillLoading() || EngineStartup.IsBusy || !EngineStartup.initCheck())
            yield return null;

        Destroy(this);
    }

    protected virtual IEnumerator execLoadingSpecifics()
    {
        yield break;
    }

    protected virtual bool isStillLoading()
    {
        return false;
    }

    protected abstract void onLoadingCompleted();

    protected virtual void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// A player started with -deepprofiling.
    /// </summary>
    public static bool IsDeepProfilingEnabled()
    {
        return Array.IndexOf(Environment.GetCommandLineArgs(), "-deepprofiling") >= 0;
    }
}
