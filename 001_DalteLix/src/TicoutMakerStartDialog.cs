/*
 * Starts a dialog by uid with options taken from the FSM. While the dialog runs, the optional
 * capture zone and capture findable are made unfindable, and both are set findable again when the
 * ticout is done.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using DalteLix.Tico;

#pragma warning disable 0649

public class TicoutMakerStartDialog : FsmStateTicoutAction
{
    public string dialogUid;
    public FsmBool blackbars = false;
    public FsmBool replayable = false;
    public FsmBool blockInputs = true;
    public FsmBool focusTalker = false;
    public BrainSelector facingWho;
    public OisterFindable captureFindable;
    public ZonePortalInvert captureZone;

    protected override Ticout CreateTicout()
    {
        // The warning flags a target that is already unfindable; that target is still set findable
        // afterwards in OnTicoutDone.
        if (captureZone != null) {
            if (!captureZone.IsFindable)
                Debug.LogWarning("captured is NOT FINDABLE ?", captureZone);
            captureZone.SetFindable(false);
        }
        
        if (captureFindable != null) {
            if (!captureFindable.IsFindable())
                Debug.LogWarning("captured is NOT FINDABLE ?", captureFindable);
            captureFindable.SetFindable(false);
        }


        // keepControl is the inverse of blockInputs, so the default of true keeps inputs blocked
        // during the dialog.
        TicoutStartDialog t = new TicoutStartDialog
        {
            dialogUid = this.dialogUid,
            parameters = new DataDialogParameters
            {
                blackbars = this.blackbars.Value,
                canBeReplayed = this.replayable.Value,
                keepControl = !this.blockInputs.Value,
                focusTalker = this.focusTalker.Value,
                facingSelected = facingWho.selector == BrainSelector.SelectorType.Selected
            }
        };

        #region specific TINY facing
        // When facing is not the selected brain, the selector is resolved now, and if it is a tiny
        // critter its identity sub is passed as facingJob. facingWho must be set, because it is
        // read unconditionally above.
        if (!t.parameters.facingSelected)
        {
            BrainBase forcedFacing = facingWho.Get();
            if (forcedFacing != null)
            {
                BrainCritterTiny b = forcedFacing as BrainCritterTiny;
                if (b != null)
                {
                    t.parameters.facingJob = b.signature.IdentitySub;
                }
            }
        }
        #endregion
        
        return t;
    }

    protected override void OnTicoutDone()
    {
        base.OnTicoutDone();
        captureZone?.SetFindable(true);
        captureFindable?.SetFindable(true);
    }
}
