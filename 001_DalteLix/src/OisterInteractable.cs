/*
 * Adds interaction on top of findability. When the selection finds the object, a polling loop
 * checks CanInteract every five frames, and on each change it toggles the input gizmo and calls
 * the available or unavailable hook. Losing the selection or dematerializing cancels that loop and
 * hides the gizmo. Interaction goes through SolveInteractionInitiatedBy, which checks CanInteract,
 * calls the subclass StartInteraction, raises brainInteracted and re-solves the input. Objects
 * that auto-interact on touch skip the loop and the gizmo, and CanInteract always returns false
 * for them.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using fwp.industries.facebook;
using DalteLix.Map;
using UnityEngine;
using static SelectableInputReactor;

public abstract class OisterInteractable : OisterFindable, IInteractable
{
    [SerializeField]
    [TooltipAttribute("input gizmo : will show input gizmo with action verb")] public bool showUI = true;
    [VisibleWhenBoolAttribute("showUI", true)] public Transform uiPosition;
    public bool HasInput => _input != null;
    /// <summary>
    /// Supplied by the subclass through SolveInteractableInput; refreshed on setup, materialize,
    /// selection, regained availability and after each interaction.
    /// </summary>
    InteractableInput _input;

    /// <summary>
    /// Token for the running status loop; created on selection, then cancelled and disposed by
    /// cancelInteraction.
    /// </summary>
    CancellationTokenSource cts;
    public event EventHandler<BrainBase> brainInteracted;


    protected virtual bool AutoInteractOnTouch()
    {
        return false;
    }

    protected virtual bool MustShowGizmoInputUi()
    {
        // Auto-interact overrides showUI, so such objects never show the gizmo.
        if (AutoInteractOnTouch())
        {
            return false;
        }
        return showUI;
    }

    protected SelectableInputReactor.NoInputChecker noInput;

    protected override void setupInternal()
    {
        base.setupInternal();
        ReevalIInput();
        var input = _input;
    }

    public void ReevalIInput()
    {
        _input = SolveInteractableInput();
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();
        // noInput is updated every oister tick, and CanInteract refuses while it reports no input.
        noInput.update();
    }

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.interactor);
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
        noInput.unlock();
        ReevalIInput();
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();

        // The loop is stopped and the gizmo hidden before the unavailable hook runs with a null
        // brain.
        cancelInteraction();
        InteractionBecameUnavailableForSelection(null);
    }

    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);
        ReevalIInput();
        if (!AutoInteractOnTouch())
        {
            cts = new CancellationTokenSource();
            InteractionStatusUpdate(brain, cts.Token);
            if(MustShowGizmoInputUi()){
                ShowInteractionInfo();
            }
        }
    }

    protected override void UnfoundBySelection(BrainBase brain)
    {
        base.UnfoundBySelection(brain);
        if (!AutoInteractOnTouch())
        {
            cancelInteraction();
            if (CanInteract(brain))
            {
                // when the interactable gets found by the selector,
                // (so its screen position line up with the center of the screen)
                // although the player might still not be "in-range" and therefore,
                // the interaction may be considered "un-available"

                InteractionBecameAvailableForSelection(brain);
            }
        }
    }

    public virtual bool CanInteract(BrainBase brain)
    {
        // Checks run in order: input lock, open map, any live dialog. Auto-interact objects always
        // get false at the end.
        if (noInput.NoInput)
        {
            return false;
        }
        if (Map.instance != null && Map.instance.IsOpened())
        {
            return false;
        }

        if (TiniesDialogMgr.Instance != null && TiniesDialogMgr.Instance.IsAnyDialogLive)
        {
            return false;
        }

        return !AutoInteractOnTouch();
    }

    protected void ShowInteractionInfo()
    {
        if (AutoInteractOnTouch())
        {
            return;
        }

        if (_input != null)
        {
            // A section of none logs a warning and shows nothing.
            if (_input.getSection() == PadSection.none)
            {
                Debug.LogWarning(getStamp() + " /? ISSUE, section = none ?", this);
                return;
            }
            _input.showAt(uiPosition);
        }
    }

    protected void HideInteractionInfo()
    {
        if (AutoInteractOnTouch())
        {
            return;
        }
        _input?.hide();
    }

    async UniTaskVoid InteractionStatusUpdate(BrainBase brain, CancellationToken token)
    {
        // Starts as the inverse of the current state, so the first pass always fires one
        // transition. For example, if CanInteract is true now, couldInteract starts false, and the
        // first iteration enables the input and calls the available hook.
        bool couldInteract = !CanInteract(brain);

        while (!token.IsCancellationRequested && Application.isPlaying)
        {
            var canInteractNow = CanInteract(brain);

            if (!canInteractNow && couldInteract)
            {
                couldInteract = false;
                _input?.toggleAvailability(false);
                InteractionBecameUnavailableForSelection(brain);
            }
            else if (canInteractNow && !couldInteract)
            {
                couldInteract = true;
                _input?.toggleAvailability(true);
                InteractionBecameAvailableForSelection(brain);
            }

            // Polls every five Update frames; cancelling the token ends the wait and the loop.
            await UniTask.DelayFrame(5, PlayerLoopTiming.Update, token);
        }
    }

    void cancelInteraction()
    {
        if (cts != null)
        {
            // Cancel comes before Dispose, and the field is cleared so a second call only hides
            // the gizmo.
            cts.Cancel();
            cts.Dispose();
            cts = null;
        }

        HideInteractionInfo();
    }

    protected virtual void InteractionBecameAvailableForSelection(BrainBase brain)
    {
        ReevalIInput();
    }

    protected virtual void InteractionBecameUnavailableForSelection(BrainBase brain)
    {
    }

    public void SolveInteractionInitiatedBy(BrainBase brain, string action)
    {
        // A refused attempt returns without calling StartInteraction or raising the event.
        if (!CanInteract(brain))
        {
            return;
        }
        
        StartInteraction(brain, action);

        brainInteracted?.Invoke(this, brain);

        // Re-solving afterwards lets the input reflect any state that StartInteraction changed.
        ReevalIInput();
    }

    public abstract void StartInteraction(BrainBase brain, string action);

    protected abstract InteractableInput SolveInteractableInput();

    public override string stringify()
    {
        var s = base.stringify();
        if (TinySelector.instance != null)
        {
            var current = TinySelector.instance.getCurrentTiny();
            if (current != null)
            {
                s += stringifyFormatStatus(CanInteract(current), "CanInteract(" + current.name + ")");
            }
        }
        s += stringifyFormatStatus(_input != null, "has input");
        if (HasInput)
        {
            s += "\n" + _input.stringify();
        }

        s += stringifyFormatStatus(MustShowGizmoInputUi(), "MustShowGizmoInputUi");
        s += stringifyFormatStatus(AutoInteractOnTouch(), "MustInteractOnTouch");
        s += this.noInput.ToString();
        return s;
    }
}
