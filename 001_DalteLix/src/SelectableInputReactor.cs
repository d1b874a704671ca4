/*
 * Abstract base for selectables that react to controller input. After being enabled, each instance
 * waits until it is ready and a current tiny exists, then queues itself with TinySelector, and it
 * leaves that queue on disable or destroy. CanInput gathers the global conditions that block
 * input, such as hints, dialogs, the no-input checker, opened blocker screens and selector state,
 * so subclasses can call it from their handlers. Analog trigger values become down and up events
 * around one threshold.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

public abstract class SelectableInputReactor : TiniesObjectUpdate, ISelectableAbsorb
{
    #region triggers
    /// <summary>
    /// Triggers count as pushed at 0.6 and above; press and release share this value.
    /// </summary>
    private const  float TRIGGER_PUSHED_THRESHOLD = .6f;
    private        bool  trigLeftPushed;
    private        bool  trigRightPushed;
    #endregion
    #region selectable enable delay

    /// <summary>
    /// Holds the pending enable coroutine; while it is non-null, onEnabled does not start another.
    /// </summary>
    private Coroutine coEnable;

    /// <summary>
    /// Cached once in build from GetOverlayBlockerTypes; null means no screen blocks input.
    /// </summary>
    private System.Type[] _blockerTypes;

    #endregion

    #region NoInput
    /// <summary>
    /// Input stays blocked while any of three conditions holds: the flag is set, the timer is still
    /// positive, or a locker object is stored.
    /// </summary>
    public struct NoInputChecker
    {
        public bool   noInput;
        public float  noInputTime;
        public object noInputLocker;

        public bool NoInput
        {
            get
            {
                if (noInput) { return true; }
                if (noInputTime > 0) { return true; }
                if (noInputLocker != null) { return true; }

                return false;
            }
        }

        public void unlock()
        {
            noInput       = false;
            noInputTime   = 0;
            noInputLocker = null;
        }

        public void update()
        {
            if (noInputTime > 0) { noInputTime -= Time.deltaTime; }
        }

        public override string ToString()
        {
            return "?" + noInput + " t:" + noInputTime + " o:" + noInputLocker;
        }
    }

    /// <summary>
    /// A struct held in a field, so calls such as noInput.update() and assignments like
    /// noInput.noInput = true change this stored value in place.
    /// </summary>
    protected NoInputChecker noInput;
    #endregion

    #region PROTECTED
    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.Input || Terbosity.Menuing;
    }

    protected virtual System.Type[] GetOverlayBlockerTypes()
    {
        return null;
    }

    protected override void build()
    {
        base.build();

        // Read only here, so an override's list stays fixed for the object's lifetime.
        _blockerTypes = GetOverlayBlockerTypes();
    }

    protected override void update()
    {
        base.update();
        noInput.update();
    }

    public virtual bool CanInput()
    {
        if (CommonUiMgr.instance.hints.AnyHintVisible) { return false; }
        if (TiniesDialogMgr.Instance != null && TiniesDialogMgr.Instance.IsAnyDialogLive) { return false; }
        if (noInput.NoInput) { return false; }

        if (CheckBlockersOpened())
        {
            return false;
        }
        
        // Without a selector these two checks are skipped; with one, input needs a controlled
        // selection and no overlay currently selected.
        if (TinySelector.instance != null)
        {
            if (!TinySelector.instance.HasControlledSelection)
            {
                return false;
            }

            if (TinySelector.instance.HasSelection<TiniesOverlay>())
            {
                return false;
            }
        }

        // Every other check passed, so the result depends on play mode, and outside play it is
        // always false.
        return Application.isPlaying;
    }

    protected virtual bool isFeatureAvailable()
    {
        return SaveMgr.HasSave;
    }
    
    protected sealed override void setupInternal()
    {
        base.setupInternal();
    }

    public virtual void onSelected() {}
    public virtual void onUnselected() {}

    private bool CheckBlockersOpened()
    {
        if(_blockerTypes == null)
        {
            return false;
        }

        var screens = TiniesScreenInteractive.presences;

        if(screens == null)
        {
            return false;
        }

        // Matches exact runtime types only, so a subclass of a listed type does not block; the
        // first opened match returns true.
        foreach (var blockerType in _blockerTypes)
        {
            foreach (var screen in screens)
            {
                if(screen.GetType() != blockerType)
                {
                    continue;
                }
                
                if(screen.isOpened())
                {
                    return true;
                }
            }
        }


        return false;
    }

    protected sealed override void onEnabled()
    {
        base.onEnabled();

        // Only one waiting coroutine runs at a time, so repeated enables before readiness do not
        // queue the object twice.
        if(coEnable == null)
        {
            coEnable = StartCoroutine(OnEnableCoroutine());
        }
    }

    private IEnumerator OnEnableCoroutine()
    {
        // Waits for readiness, then polls once per second, first for the selector and then for a
        // current tiny, before registering.
        yield return new WaitUntil(() => IsReadyDelayed);
        
        while (TinySelector.instance == null)
        {
            yield return new WaitForSeconds(1);
        }
        
        while (TinySelector.instance.getCurrentTiny() == null)
        {
            yield return new WaitForSeconds(1);
        }

        coEnable = null;
        onEnable();
    }

    protected virtual void onEnable()
    {
        coEnable = null;

        TinySelector.instance.queueSelection(this, isAbsorb());
    }

    private void OnDisable()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        if(coEnable != null)
        {
            // A disable while the coroutine is still waiting cancels the pending registration.
            StopCoroutine(coEnable);
            coEnable = null;
        }

        // the last onEnable may have never happened 
        if(IsReadyDelayed)
        {
            onDisable();
        }
    }

    protected virtual void onDisable()
    {
        coEnable = null;
        TinySelector.instance.unqueueSelection(this);
    }

    protected override void onDestroy()
    {
        base.onDestroy();

        // Unqueues whether or not registration ever happened.
        TinySelector.instance.unqueueSelection(this);
    }
    #endregion

    public override string stringifyOneLiner()
    {
        string str = base.stringifyOneLiner();
        
        str += " can.input:" + CanInput();

        if (Application.isPlaying)
        {
            // ok only during play
            str += " feature.avail:" + isFeatureAvailable();
        }

        str += "\nnoInput:" + noInput;

        return str;
    }

    #region ISelectable
    public virtual bool IsSelectable()
    {
        return true;
    }
    public virtual bool isAbsorb()
    {
        return false;
    }

    public virtual bool onButton(InputButtons type, bool status) { return false; }
    
    public virtual bool onDPad(InputDPad evt, bool status) { return false; }

    public virtual void onJoyLeft(Vector2 value)  { }
    public virtual void onJoyRight(Vector2 value) { }

    /// <summary>
    /// Each crossing of the threshold fires one event: the values 0.5, 0.7, 0.65, 0.3 give Down at
    /// 0.7, nothing at 0.65 and Up at 0.3. Both branches cannot fire in one call, because the first
    /// one leaves the value at or above the threshold.
    /// </summary>
    public virtual void onTrigLeft(float value)
    {
        if(!trigLeftPushed && value >= TRIGGER_PUSHED_THRESHOLD)
        {
            trigLeftPushed = true;
            OnTriggerLeftDown();
        }

        if (trigLeftPushed && value < TRIGGER_PUSHED_THRESHOLD)
        {
            trigLeftPushed = false;
            OnTriggerLeftUp();
        }
    }

    protected virtual void OnTriggerLeftDown()
    {

    }

    protected virtual void OnTriggerLeftUp()
    {

    }

    /// <summary>
    /// Same edge logic as the left trigger, with its own pushed flag.
    /// </summary>
    public virtual void onTrigRight(float value)
    {
        if(!trigRightPushed && value >= TRIGGER_PUSHED_THRESHOLD)
        {
            trigRightPushed = true;
            OnTriggerRightDown();
        }

        if (trigRightPushed && value < TRIGGER_PUSHED_THRESHOLD)
        {
            trigRightPushed = false;
            OnTriggerRightUp();
        }
    }

    protected virtual void OnTriggerRightDown()
    {

    }

    protected virtual void OnTriggerRightUp()
    {

    }
    #endregion
}
