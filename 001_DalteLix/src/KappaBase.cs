/*
 * Base for a brain's capability components. EarlyInit creates the freeze list, Init binds the
 * brain and reports the kappa active, and freeze and unfreeze then switch it inactive and active
 * through the brain based on how many lockers hold it. materialize and dematerialize only flip the
 * component's enabled flag, and logging verbosity follows the brain.
 */
using System;
using System.Collections.Generic;
using DalteLix.Debug;

public abstract class KappaBase : TiniesAtom
{
    private Logger _logger;
    /// <summary>
    /// Reads brain.Verbosity once brain is set; before that the base decides.
    /// </summary>
    protected override bool isVerbose()
    {
        if(brain != null)
            return brain.Verbosity;
        return base.isVerbose();
    }

    protected Logger logger
    {
        get
        {
            if(_logger == null)
            {
                // Named after the runtime subclass and created only once.
                _logger = new Logger(GetType().Name, this);
            }
            return _logger;
        }
    }

    public BrainBase brain { get; private set; }

    /// <summary>
    /// True only after both EarlyInit and Init have run.
    /// </summary>
    public bool IsInit => brain != null && freezeQueue != null;

    private List<object> freezeQueue;
    protected sealed override void uStart()
    {
        base.uStart();
    }

    public virtual void EarlyInit()
    {
        freezeQueue = new List<object>();
    }

    public virtual void Init(BrainBase brain)
    {
        this.brain = brain;
        onFreeze(false);
    }

    public virtual void LateInit()
    {

    }
    public virtual void OnBrainDestroy()
    {

    }

    public virtual void OnBrainResetState()
    {

    }

    public virtual void materialize()
    {
        if (!enabled)
        {
            enabled = true;
        }
    }

    public virtual void dematerialize()
    {
        if (enabled)
        {
            enabled = false;
        }
    }

    public virtual void updateKappa(float dt)
    { }

    public virtual void updateFixedKappa(float fdt)
    { }

    /// <summary>
    /// Lockers form a set: freeze(a) then freeze(b) reports frozen once, unfreeze(a) changes
    /// nothing, and unfreeze(b) reactivates. EarlyInit must have run first, because it creates the
    /// list.
    /// </summary>
    public void freeze(object locker)
    {
        if (!freezeQueue.Contains(locker))
        {
            freezeQueue.Add(locker);
            if (freezeQueue.Count == 1)
            {
                onFreeze(true);
            }
        }
    }

    public void unfreeze(object locker)
    {
        if (freezeQueue.Contains(locker))
        {
            freezeQueue.Remove(locker);
            if (freezeQueue.Count == 0)
            {
                // The count is zero here, so isFreezed() returns false and the kappa is reported
                // active.
                onFreeze(isFreezed());
            }
        }
    }

    public bool isFreezed()
    {
        // Before EarlyInit runs, the kappa reads as frozen.
        if (freezeQueue == null)
            return true;
        return freezeQueue.Count > 0;
    }

    protected virtual void onFreeze(bool freezed)
    {
        if (freezed)
        {
            brain.SetKappaInactive(this);
        }
        else
        {
            brain.SetKappaActive(this);
        }
    }

    public override string stringifyOneLiner()
    {
        return base.stringifyOneLiner() + formatFlag(isFreezed(), "freeze");
    }

    public override string stringify()
    {
        var str = $"<{GetType()}> ";
        if (isFreezed())
        {
            str += "\nfreeze";
            if (freezeQueue != null)
                str += " x" + freezeQueue.Count;
        }
        return str;
    }
}
