/*
 * Base for touchable activities that run either a natural timeline or a queued action.
 * refreshInteractivity rebuilds two lists: overrides, where the last piled entry wins, and
 * interruptions, where the first entry applies when no override exists. Subclasses fill them
 * through evalInterruptions, evalOverrides and the pile helpers. StartInteraction refuses while
 * interrupted or running. Otherwise it runs the chosen action or execTriggerActivity between
 * ActivityStarted and ActivityEnded, which toggle findability and a cinematic blocker named by
 * GetActivityCinematicBlockerUid. Dematerializing and destroying stop coroutines and release that
 * blocker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class OisterActivityTrigger : OisterConditionalTouchable, iTiniesFacebook
{
    [SerializeField]
    private List<ActivityAction> actions_overrides = new List<ActivityAction>();
    [SerializeField]
    private List<ActionInterruption> actions_interrupts = new List<ActionInterruption>();
    /// <summary>
    /// True from ActivityStarted until ActivityEnded or interruptActivity.
    /// </summary>
    bool _running;

    protected override bool isVerbose() => base.isVerbose() || Terbosity.Activities;

    /// <summary>
    /// called after destroy to release a global blocker 
    /// </summary>
    /// <returns></returns>
    protected abstract string GetActivityCinematicBlockerUid();

    public bool HasAnyOverride => actions_overrides.Count > 0;
    public bool HasAnyInterruption => actions_interrupts.Count > 0;

    /// <summary>
    /// a signle action on top of the stack of overrides if any, else engage on interruptions as a priority.
    /// </summary>
    public ActivityAction LordActionOverride
    {
        get
        {
            // Overrides act as a stack: piling dialog A and then dialog B returns B.
            if (HasAnyOverride)
                return actions_overrides[actions_overrides.Count - 1];

            if (HasAnyInterruption)
                return actions_interrupts[0];

            return null;
        }
    }

    public bool IsActivityExecuting => _running;

    private void interruptActivity()
    {
        _running = false;
        // Stopping the coroutines skips ActivityEnded, which is why both callers release the
        // cinematic blocker themselves right after.
        StopAllCoroutines();
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        if (!HasInput) Debug.LogError("no input setup on activity:" + name, this);
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        interruptActivity();
        CinematicMgr.get().endCinematic(GetActivityCinematicBlockerUid());
    }


    protected override void onDestroy()
    {
        base.onDestroy();
        interruptActivity();
        CinematicMgr.get().endCinematic(GetActivityCinematicBlockerUid());
    }

    protected virtual bool isAvailable() => !IsActivityExecuting;

    public override bool CanInteract(BrainBase brain)
    {
        // Refuses while running or while a care activities show has an event.
        if (!isAvailable()) return false;
        if (CareActivitiesShowManager.Instance && CareActivitiesShowManager.Instance.HasEvent) return false;

        // conditionnal condev reject
        if (!base.CanInteract(brain))
        {
            // When the base conditional check rejects, a piled override still allows the
            // interaction, for example a dialog shown instead of the blocked activity.
            if (HasAnyOverride) return true;
            else return false;
        }

        return true;
    }

    protected override bool MustShowGizmoInputUi()
    {
        if (!isAvailable()) return false;
        // An override shows the input even where the base would not; interruptions alone hide it.
        if (HasAnyOverride) return true;
        if (HasAnyInterruption) return false;

        return base.MustShowGizmoInputUi();
    }

    protected override bool MustShowTiconds()
    {
        if (!isAvailable()) return false;
        // Ticonds are hidden when an override will play instead of the natural activity.
        if (HasAnyOverride) return false;
        return base.MustShowTiconds();
    }

    protected sealed override void InteractionBecameAvailableForSelection(BrainBase brain)
    {
        base.InteractionBecameAvailableForSelection(brain);
        OnTicondStateChanged(true);
    }

    protected sealed override void InteractionBecameUnavailableForSelection(BrainBase brain)
    {
        base.InteractionBecameUnavailableForSelection(brain);
        OnTicondStateChanged(false);
    }

    protected virtual void OnTicondStateChanged(bool ticondOk)
    {
        ReevalExpressivity();
        // Losing the ticond replaces every interruption with a single "ticond" one, which blocks
        // StartInteraction until the next refresh unless an override exists.
        if (!ticondOk) setInterruption("ticond");
    }

    /// <summary>
    /// internal behaviour once choosed by selector, will play default action or override action on top of the action override stack.
    /// </summary>
    /// <param name="brain">brain that touches the object</param>
    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);
        // The lists are rebuilt on selection, so the action chosen at touch time reflects the
        // current state.
        refreshInteractivity();
    }

    protected virtual void ActivityStarted(ActivityAction act)
    {
        // Not findable and flagged running, so the activity cannot start again until
        // ActivityEnded.
        SetFindable(false);
        _running = true;

        //avoid vignet show at those moment
        CinematicMgr.get().startCinematic(GetActivityCinematicBlockerUid());
    }
    protected virtual void ActivityEnded(ActivityAction act)
    {
        _running = false;
        SetFindable(true);
        // Rebuilt after the run because its effects, such as new unlocks or steps, change which
        // overrides and interruptions apply.
        refreshInteractivity();

        CinematicMgr.get().endCinematic(GetActivityCinematicBlockerUid());
    }

    protected bool HasSaid(string dialUID)
    {
        return TiniesDialogMgr.Instance.isDialogPlayed(dialUID);
    }

    public bool IsInterrupted()
    {
        // Interruptions block only when no override supersedes them; a running activity always
        // blocks.
        if (HasAnyInterruption && !HasAnyOverride) return true;
        if (IsActivityExecuting) return true;
        return false;
    }

    public sealed override void StartInteraction(BrainBase brain, string action)
    {
        if (IsInterrupted()) return;

        // only activity based interactions provides naturally an object, activity id is given.
        if (LordActionOverride != null)
            StartCoroutine(execSpecificActivity(LordActionOverride));
        else
            StartCoroutine(execNaturalActivity());
    }


    IEnumerator execSpecificActivity(ActivityAction act)
    {
        ActivityStarted(act);
        yield return act.exec();
        ActivityEnded(act);
    }

    IEnumerator execNaturalActivity()
    {
        ActivityStarted(null);
        yield return execTriggerActivity();
        ActivityEnded(null);
    }

    /// <summary>
    /// timeline invoked when no actions is in queue (aka 'natural flow')
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator execTriggerActivity()
    {
        yield return null;
    }



    protected void refreshInteractivity()
    {
        //flush
        actions_interrupts.Clear();
        actions_overrides.Clear();

        if (!isAvailable()) return;

        // control fire
        PrewarmInteractivityCheck();

        // supervision
        evalInterruptions();
        evalOverrides();

        ReactInteractivityCheck();

        ReevalExpressivity();
    }

    protected virtual void PrewarmInteractivityCheck()
    { }

    protected virtual void ReactInteractivityCheck()
    { }

    protected virtual void evalInterruptions()
    {
        // Subclasses call base first and then pile, so each evaluation starts from an empty list.
        actions_interrupts.Clear();
    }

    void setInterruption(string iuid)
    {
        actions_interrupts.Clear();
        pileInterruption(iuid);
    }

    protected void pileInterruption(string iuid, bool eval = true)
    {
        // With eval false nothing is piled, which lets callers pass the condition inline.
        if (!eval) return;
        ActionInterruption inter = new ActionInterruption(iuid);
        actions_interrupts.Add(inter);
    }

    protected virtual void evalOverrides()
    {
        actions_overrides.Clear();
    }

    protected void pileOverrides(ActivityAction ai, bool eval = true)
    {
        if (!eval) return;
        actions_overrides.Add(ai);
    }

    protected void pileOverrideDialog(string duid)
    {
        // A null or empty uid piles nothing; otherwise the dialog is flagged as an override before
        // it is piled.
        if (string.IsNullOrEmpty(duid)) return;

        ActionDialog ad = new ActionDialog(duid);
        ad.flagOverride();
        pileOverrides(ad);
    }
    #region StaticAccess

    public static void eventEvalInteract(bool verbose = false)
    {
        var inters = TinyFacebook.getGroup<OisterActivityTrigger>();

        // Warns and returns when no activity trigger is registered; otherwise every registered
        // trigger rebuilds its lists.
        if (inters.Count <= 0)
        {
            Debug.LogWarning("no talker present to reeval interactivity ?");
            return;
        }

        foreach (OisterActivityTrigger dis in inters)
        {
            dis.refreshInteractivity();
        }
    }

    public override string stringify()
    {
        string ret = base.stringify();
        ret += "\n[Activity]";
        if (LordActionOverride != null)
            ret += "\n Lord+override " + LordActionOverride.stringfify();
        else
            ret += "\n !overr !interr => normal flow";

        if (HasAnyInterruption)
        {
            ret += "\n INTERRUPTS[" + actions_interrupts.Count + "]";
            foreach (ActionInterruption act in actions_interrupts) ret += "\n > " + act.stringfify();
        }

        if (HasAnyOverride)
        {
            ret += "\n OVERRIDES[" + actions_overrides.Count + "]";
            foreach (ActivityAction act in actions_overrides) ret += "\n > " + act.stringfify();
        }

        return ret;
    }

    #endregion
}
