/*
 * Base for quick-time events. build merges the two module lists, and setupLate hides the object.
 * Launch resets state, opts into per-frame updates and queues the event for selection input. Each
 * update resolves timeout, failure or full progress into Failure or Success. Those stop updates,
 * leave the selection queue, run every module's async outro before hiding the object, and fire the
 * callbacks. Input interface calls are forwarded to protected virtuals for subclasses.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Serialization;
using System.Linq;

public abstract class QTE : TiniesObjectUpdateOptIn, ISelectableAbsorb
{
    /// <summary>
    /// Invoked once per resolution, after updates and selection have already stopped.
    /// </summary>
    public System.Action success;
    public System.Action failure;

    [Header("Modules")]
    [SerializeField] 
    [SerializeReference] 
    [SubclassSelector]
    [FormerlySerializedAs("modules")]
    private List<QTEModule> invariantModules;
    
    [SerializeField]
    [SerializeReference]
    [SubclassSelector] 
    private List<QTEModule> specificModules;
    
    [Header("Config")]
    [SerializeField]
    private bool affectGameObject = true;

    [SerializeField] 
    [Min(0)]
    [Tooltip("0 means infinite")] 
    private float _maxTime;
    public float maxTime => _maxTime;
    
    /// <summary>
    /// Built in build; the progress setter uses it, so progress must not be set before build.
    /// </summary>
    private List<QTEModule> modules;
    private bool failed;
    /// <summary>
    /// Source for the running success or failure outro, cancelled by Launch so an old outro cannot
    /// hide a relaunched event.
    /// </summary>
    private CancellationTokenSource cts;
    private float _progress;
    protected float timer { get; set; }
    public float progress
    {
        get => _progress;
        protected set
        {
            // Modules are notified only on change: setting 1.3 stores 1, and setting 1 again
            // notifies no one.
            value = Mathf.Clamp01(value);
            if (value != _progress)
            {
                _progress = value;
                modules.ForEach(m => m.OnProgress(_progress));
            }
        }
    }

    protected override void build()
    {
        base.build();
        modules = new List<QTEModule>(invariantModules);
        modules.AddRange(specificModules);
    }

    protected override void setupLate()
    {
        base.setupLate();
        if (affectGameObject)
        {
            gameObject.SetActive(false);
        }
    }

    public void Launch()
    {
        // Cancels any outro still awaiting modules, so its later hide is skipped.
        if (cts != null)
        {
            cts.Cancel();
            cts.Dispose();
            cts = null;
        }

        if (affectGameObject)
        {
            gameObject.SetActive(true);
        }
        
        optin_update();
        failed = false;
        timer = 0;
        // A nonzero previous progress reaches modules as OnProgress(0) before their OnLaunch runs.
        progress = 0;
        
        TinySelector.instance.queueSelection(this);
        OnLaunch();
        modules.ForEach(m => m.OnLaunch(this));
    }

    protected virtual void OnLaunch()
    {
        
    }

    public void MarkAsFailed()
    {
        failed = true;
    }

    public void MarkAsCompleted()
    {
        failed = false;
        progress = 1;
    }

    protected override void optiUpdate()
    {
        base.optiUpdate();
        
        timer += Time.deltaTime;
        // Timeout is checked first, so with maxTime 5 and timer 5.01 the event fails even if
        // progress is 1 in that frame.
        if (NoTimeLeft())
        {
            OnTimeIsUp();
            Failure();
        }
        else if (failed)
        {
            Failure();
        }
        else if (progress == 1)
        {
            Success();
        }
    }

    private bool NoTimeLeft()
    {
        // A maxTime of 0 never times out, and the comparison is strict.
        return maxTime != 0 && timer > maxTime;
    }

    protected virtual void OnTimeIsUp()
    {
        
    }
    
    private void Failure()
    {
        // The outro stores its token source before the callback runs, so a callback that calls
        // Launch cancels the outro and re-registers.
        Stop();
        
        FailureAsync().Forget();

        if (failure != null)
        {
            failure();
        }
    }

    private async UniTaskVoid FailureAsync()
    {
        // Each outro gets its own source. If Launch cancelled it meanwhile, Launch already
        // disposed and cleared cts, so this method returns without touching it.
        var source = new CancellationTokenSource();
        cts = source;
        await UniTask.WhenAll(modules.Select(m => m.OnFailure(source.Token)));
        if (source.IsCancellationRequested)
        {
            return;
        }
        if (affectGameObject)
        {
            gameObject.SetActive(false);
        }
        cts.Dispose();
        cts = null;
    }

    private void Success()
    {
        Stop();
        
        SuccessAsync().Forget();

        if (success != null)
        {
            success();
        }
    }

    private async UniTaskVoid SuccessAsync()
    {
        var source = new CancellationTokenSource();
        cts = source;
        await UniTask.WhenAll(modules.Select(m => m.OnSuccess(source.Token)));
        if (source.IsCancellationRequested)
        {
            return;
        }
        if (affectGameObject)
        {
            gameObject.SetActive(false);
        }
        cts.Dispose();
        cts = null;
    }

    private void Stop()
    {
        optout_update();
        TinySelector.instance.unqueueSelection(this);
    }
    
    /// <summary>
    /// The explicit interface members only forward to protected virtuals that do nothing by
    /// default.
    /// </summary>
    bool ISelectableDpad.onDPad(InputDPad evt, bool status)
    {
        return OnDPad(evt, status);
    }

    protected virtual bool OnDPad(InputDPad evt, bool status)
    {
        return false;
    }

    bool ISelectableButton.onButton(InputButtons type, bool status)
    {
        return OnButton(type, status);
    }

    protected virtual bool OnButton(InputButtons type, bool status)
    {
        return false;
    }

    void ISelectableJoy.onJoyLeft(Vector2 value)
    {
        OnJoyLeft(value);
    }

    protected virtual void OnJoyLeft(Vector2 value)
    {
        
    }

    void ISelectableJoy.onJoyRight(Vector2 value)
    {
        OnJoyRight(value);
    }

    protected virtual void OnJoyRight(Vector2 value)
    {
        
    }

    void ISelectableTrigger.onTrigLeft(float value)
    {
        onTrigLeft(value);
    }

    protected virtual void onTrigLeft(float value)
    {
        
    }

    void ISelectableTrigger.onTrigRight(float value)
    {
        OnTrigRight(value);
    }

    protected virtual void OnTrigRight(float value)
    {
        
    }

    void ISelectable.onSelected()
    {
        
    }

    void ISelectable.onUnselected()
    {
        
    }

    bool ISelectable.IsSelectable()
    {
        return true;
    }

    bool ISelectableAbsorb.isAbsorb()
    {
        return true;
    }
}
