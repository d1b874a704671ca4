/*
 * An abstract base for interactive world objects. At build it collects the FMOD emitters under it.
 * It seals the setup and update hooks, so subclasses add per-frame work through oisterUpdate. It
 * can lazily create a TriggersChecker component, whose triggers are then updated each frame. On
 * destroy, a still-materialized object is dematerialized before base cleanup. Emitter lookups
 * match by name suffix or substring and return the first match in child order, or null.
 */
using FMODUnity;
using System;
using UnityEngine;
using Logger = DalteLix.Debug.Logger;

public abstract class OisterBase : TiniesMiomeObject
{
    [Header("Oister")]
    private StudioEventEmitter[] localEmitters;

    private TriggersChecker trigs;

    private Logger _logger;

    protected override void build()
    {
        base.build();
        fetchEmitters();
    }

    protected sealed override void setupInternalEarly()
    {
        base.setupInternalEarly();
    }

    protected sealed override void setupLate()
    {
        base.setupLate();
    }

    /// <summary>
    /// Sealed so base update always runs first; subclasses put their per-frame logic in
    /// oisterUpdate instead.
    /// </summary>
    protected override sealed void update()
    {
        base.update();

        oisterUpdate();
    }

    /// <summary>
    /// Trigger updates happen here, so they only run for overrides that call base.oisterUpdate.
    /// </summary>
    protected virtual void oisterUpdate()
    {
        trigs?.updateTriggers();
    }

    protected bool hasChecker()
    {
        return trigs != null;
    }

    /// <summary>
    /// internal check in a way, 
    /// it should be automated by the base class , not the type
    /// </summary>
    /// <returns></returns>
    public TriggersChecker fetchChecker()
    {
        // Outside play mode no component is added and null is returned; in play the checker is
        // added once and then reused.
        if (!Application.isPlaying) return null;

        if (trigs != null) return trigs;
        if (gameObject == null) return null;

        trigs = gameObject.AddComponent<TriggersChecker>();
        return trigs;
    }

    public bool isRecycled()
    {
        return gameObject.activeSelf;
    }

    protected override void onDestroy()
    {
        // Dematerialize runs before base teardown while the object still counts as materialized.
        if (isMaterialized())
            dematerialize();

        base.onDestroy();
    }

    protected bool isHierarchyActive()
    {
        if (!isMaterialized()) return false;

        return gameObject.activeInHierarchy;
    }

    private void fetchEmitters()
    {
        localEmitters = GetComponentsInChildren<StudioEventEmitter>();
    }

    /// <summary>
    /// Depends on localEmitters, which build fills; the match uses the emitter's GameObject name.
    /// </summary>
    public StudioEventEmitter getEmitterEndsWith(string emitterName)
    {
        for (int i = 0; i < localEmitters.Length; i++)
        {
            if (localEmitters[i].name.EndsWith(emitterName))
                return localEmitters[i];
        }

        return null;
    }

    public StudioEventEmitter getLocalEmitterContains(string nm)
    {
        for (int i = 0; i < localEmitters.Length; i++)
        {
            if (localEmitters[i].name.Contains(nm))
                return localEmitters[i];
        }

        return null;
    }

    protected Transform getVisualPivot()
    {
        return transform.Find("Visual");
    }

    protected Logger logger
    {
        get
        {
            if (_logger == null)
            {
                _logger = new Logger(GetType().Name, this);
            }
            return _logger;
        }
    }

    /// <summary>
    /// Context values are joined after a " : " separator; for example, DebugLog("hit", 2, "a") logs
    /// the stamp followed by "hit : 2, a".
    /// </summary>
    protected void DebugLog(string message, params object[] context)
    {
        if (context.Length > 0)
        {
            message += " : " + string.Join(", ", context);
        }
        Debug.Log(getStamp() + message, this);
    }
}
