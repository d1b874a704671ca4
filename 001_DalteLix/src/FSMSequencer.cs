/*
 * Drives one PlayMaker FSM through named steps and keeps the current step and a set of markers in
 * a saved SaveSequence blob. The FSM reports progress through feedStep or makerLaunch, which save
 * the step and leave only that step's owner object active. launchStep replays a saved step by
 * sending its name as an FSM event. When portalActivator is set, the FSM starts switched off and
 * is turned on by the first entering cross; otherwise it is turned on at materialize unless the
 * sequence has ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using fwp.industries.facebook;
using fwp.save;
using HutongGames.PlayMaker;
using UnityEngine;

public class FsmSequencer : TiniesMiomeObject, iTiniesSavable
{
    /// <summary>
    /// A reserved step value stored by feedEnd. HasEnded compares against it, so no real step
    /// should use this name.
    /// </summary>
    public const string step_done = "done";

    public PlayMakerFSM fsm;

    /// <summary>
    /// Raised once by EventLinkedFsmIsReady and only ever set to true here, so the saved step is
    /// launched at most once per instance.
    /// </summary>
    private bool _fsmReady;

    [Serializable]
    public class FsmStep
    {
        public string stepName; //do not put space around
        public GameObject owner;
    }
    public FsmStep[] steps;
    
    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.fsm);
    }
    SaveSequence save { get { return SaveBlob as SaveSequence; } }

    public override iTinyBlob createBlob()
    {
        return new SaveSequence(this);
    }

    public string Step { get { if (save != null) { return save.step; } return null; } }
    public bool HasAnyStepSaved { get { return !string.IsNullOrEmpty(Step); } }
    public bool HasEnded { get { if (save == null) { return false; } return save.step == step_done; } }
    public bool HasSaveInfo { get { return save != null; } }

    protected override void build()
    {
        base.build();
    }

    [Serializable]
    public class SaveSequence : TaveBlobBase
    {
        public string step = string.Empty;
        public List<string> markers = new List<string>();
        public SaveSequence(iSaveSerializer ser) : base(ser) { }
        protected override string stringify()
        {
            // Debug text: for example, step B with three markers gives the base text plus " step:B
            // & markers x3".
            return base.stringify() + " step:" + step + " & markers x"+ markers.Count;
        }
    }

    public ZonePortalInvert portalActivator;

    protected override void validateBuild(bool force = false)
    {
        base.validateBuild(force);
        // With a portal, the FSM must start off so that onCrossActivator can turn it on at the
        // first entering cross.
        if(portalActivator != null && fsm != null)
        {
            if (fsm.gameObject.activeSelf)
                fsm.gameObject.SetActive(false);
        }
    }

    protected override IEnumerator execDelayedSetup()
    {
        yield return base.execDelayedSetup();
        if (portalActivator != null)
        {
            yield return new WaitUntil(() => portalActivator.IsReadyDelayed);
        }
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();
        if (_fsmReady)
        {
            Debug.LogError("fsm already broadcasted ? broadcast should be done AFTER deserial");
            Debug.LogError("fsm cannot be ready here before sequencer");
        }
    }

    /// <summary>
    /// needs external call
    /// <para>NOT recommended using this if you are using portal activator</para>
    /// </summary>
    public bool EventLinkedFsmIsReady(bool doFirstStep = false)
    {
        if(!IsReadyDelayed)
        {
            Debug.LogError("fsm is ready but sequencer is NOT ?");
            return false;
        }

        if (_fsmReady)
            return false;
        
        // The flag is set before the save check, so a later call returns false even when this one
        // stopped for lack of a save.
        _fsmReady = true;

        if (!HasSaveInfo)
        {
            Debug.LogError("fsm is ready, sequencer is ready, but NO SAVE");
            return false;
        }

        // When nothing is saved, the first entry of steps is launched only on request, and steps
        // must then hold at least one entry.
        if (!HasAnyStepSaved & doFirstStep)
        {
            launchStep(steps[0].stepName);
            return true;
        }
        else if (HasAnyStepSaved)
        {
            launchStep(Step);
            return true;
        }
        return false;
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        
        if (portalActivator != null)
        {
            // An ended sequence dematerializes its portal and skips both the hook and the FSM
            // activation below.
            if (HasEnded)
            {
                portalActivator.dematerialize();
            }
        }

        if (!HasEnded)
        {
            if (portalActivator != null)
            {
                portalActivator.onCross += (portal, crosser, cross) => { onCrossActivator(cross); };
            }
            
            else
            {
                if (!fsm.gameObject.activeSelf && portalActivator == null)
                {
                    fsm.gameObject.SetActive(true);
                }
            }
        }
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        if (portalActivator != null)
            portalActivator.onCross = null;
    }

    void onCrossActivator(bool cross)
    {
        if (cross) {
            if (!HasEnded && !fsm.gameObject.activeSelf) {
                fsm.gameObject.SetActive(true);
            }
            // Dematerializing after the first entering cross makes activation happen only once; a
            // leaving cross only sends LeaveArea.
            portalActivator?.dematerialize();
        }
        else {
            fsm.SendEvent("LeaveArea");
        }
    }

    public void setMarker(string marker)
    {
        // Markers act as a set, so a duplicate is ignored. This needs a save blob, as do
        // hasMarker, feedEnd and feedStep.
        if (save.markers.Contains(marker))
            return;
        save.markers.Add(marker);
    }

    /// <summary>
    /// workaround: in the case where socket/portal is greyed out (meaning already done for instance),
    /// the fsm behind won't cross the states... 
    /// </summary>
    public bool hasCrossStep(string step)
    {
        if (!HasAnyStepSaved)
            return false;

        if (HasEnded)
            return true;

        // Walks steps in order and, on reaching the saved step, answers whether the queried step
        // was met at or before it. For example, with steps A, B, C and B saved, A and B give true
        // and C gives false; if the saved step is not listed, every query gives false.
        bool found = false;
        foreach(FsmStep fsmStep in this.steps)
        {
            if(fsmStep.stepName == step)
            {
                found = true;
            }
            if (fsmStep.stepName == Step)
                return found;
        }
        return false;
    }

    public bool hasMarker(string marker)
    {
        return save.markers.Contains(marker);
    }

    public void feedEnd()
    {
        save.step = step_done;
        solveOwnersActivity(save.step);
    }

    void solveOwnersActivity(string suid)
    {
        foreach (FsmStep fsmVisu in steps)
        {
            // Only the owner of the matching step stays active; a name that matches no step, such
            // as done, switches every owner off.
            fsmVisu.owner.SetActive(fsmVisu.stepName == suid);
        }
    }

    public void feedStep(HutongGames.PlayMaker.FsmState state)
    {
        feedStep(state.Name);
    }

    void feedStep(string state)
    {
        // Step names are stored trimmed because launchStep and hasCrossStep compare them with the
        // steps entries by exact equality.
        string trimmed = state.Trim();
        if (state.Length != trimmed.Length)
        {
            Debug.LogError("too many spaces ? '" + state + "'");
        }

        //update data for future load
        save.step = trimmed;

        //feedback data for its owner
        solveOwnersActivity(save.step);
    }

    /// <summary>
    /// cross entering a trigger should call this and post a step from the FSM
    /// </summary>
    public void makerLaunch(string suid)
    {
        feedStep(suid); //flow from make function but of course not provided from save
        // The step is saved first, so if this call makes the FSM ready, EventLinkedFsmIsReady
        // already launches that same step and it is not sent a second time.
        if (!_fsmReady && EventLinkedFsmIsReady(false))
            return;
        launchStep(suid);
    }

    void launchStep(string suid)
    {
        FsmStep toActivate = null;
        foreach (FsmStep fsmVisu in steps)
        {
            if (fsmVisu.stepName == suid)
            {
                toActivate = fsmVisu;
            }

            // An owner is shown only for the matching step and only while the sequence has not
            // ended; when no step matches, no event is sent.
            fsmVisu.owner.SetActive(!HasEnded && fsmVisu.stepName == suid);
        }
        if (toActivate != null)
            fsm.SendEvent(toActivate.stepName);
    }

    public override string stringify()
    {
        string str = base.stringify();
        str += stringifyFormatStatus(fsm != null, "has.fsm");
        if (fsm != null)
        {
            str += stringifyFormatStatus(_fsmReady, "FSM-RDY");
        }
        str += stringifyFormatStatus(HasSaveInfo, "has.save");
        str += stringifyFormatStatus(HasEnded, "has.ended");
        if (save != null)
        {
            if (string.IsNullOrEmpty(save.step))
            {
                str += "\nstep:-none-";
            }
            else {
                str += "\nstep:" + save.step;
            }
            str += "\nmarkers x" + save.markers.Count;

            foreach (string m in save.markers) {
                str += "\n- " + m;
            }
        }
        return str;
    }
}
