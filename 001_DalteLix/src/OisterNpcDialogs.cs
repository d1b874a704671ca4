/*
 * Places an NPC in the scene and drives its dialogs. After setup it checks the spawn conditions
 * and asks a TinySpawner for a critter of the configured job. If no spawn was attempted, it
 * dematerializes itself. Once the critter arrives, it becomes the talker, its express capacity is
 * cached, an optional flip is applied and the post-spawn Ticouts run. An interaction plays the
 * first available dialog through TiniesDialogMgr, hiding the object until the finish callback.
 * nextDialog is re-solved when the object becomes findable, and it decides both HasNextDialog and
 * which Phyla the talker expresses.
 */
using System;
using DalteLix.Chronos;
using DalteLix.Newton;
using UnityEngine;
using DalteLix.Displayable;
using DalteLix.Tico;
using DalteLix.Phyla;


public class OisterNpcDialogs : OisterConditionalTouchable
{
    [Header("spawn npc")]
    [SerializeReference,SubclassSelector] public Ticond[] spawnConditions;
    [Tooltip("after talker spawned")]
    [SerializeReference,SubclassSelector] private Ticout[] spawnTicouts;
    [Header("job npc")]
    [TinyStringPicker] public string job = string.Empty;
    public bool facingLeft;
    /// <summary>
    /// Assigned only in the spawn callback. While it is null, StartInteraction and FoundBySelection
    /// return early.
    /// </summary>
    [SerializeField, ReadOnly] protected BrainCritterTiny critterToTalkTo;
    public BrainCritterTiny Talker
    {
        get
        {
            return critterToTalkTo;
        }
    }
    /// <summary>
    /// Stays null until a non-null brain is spawned, so the express overrides do nothing before
    /// then.
    /// </summary>
    protected KappaToExpress kCritterExpress;

    [SerializeField] private bool allowTinySharing;

    /// <summary>
    /// Returns null, so no Ticonds come from here. Spawning is gated by spawnConditions instead.
    /// </summary>
    protected override Ticond[] GetTiconds()
    {
        return null;
    }


    [Header("dialogs")]
    public NpcDialog[] dialogs;
    /// <summary>
    /// Cached by solveNextDialog. StartInteraction recomputes its dialog on its own and does not
    /// read this field.
    /// </summary>
    [SerializeField, ReadOnly] private NpcDialog nextDialog;
    public bool HasNextDialog {
        get
        {
            if (nextDialog == null)
                return false;
            // A dialog whose duid is null or empty counts as no dialog, which leaves the object
            // unfindable after solveNextDialog.
            return !string.IsNullOrEmpty(nextDialog.duid);
        }
    }
    [Serializable]
    public class NpcDialog
    {
        public string duid;
        public DataDialogCondition condition;
        public bool IsAvailable
        {
            get
            {
                // A played dialog is skipped unless replay is set. Example: replay false and duid
                // already played gives false even when the condition holds.
                if (!replay && TiniesDialogMgr.Instance.isDialogPlayed(duid))
                    return false;
                // A null condition means the dialog is available once the play check passes.
                if (condition == null)
                    return true;
                return condition.IsSatisfied;
            }
        }
        public bool facingSelected;
        public bool replay;
        [SerializeField, SerializeReference, SubclassSelector]
        public Phyla expressOnActivity;
        public DataDialogParameters Settings
        {
            get
            {
                // Builds a new parameters object on every get, so StartInteraction can set
                // delayAfter without touching the dialog's fields.
                return new DataDialogParameters
                {
                    facingSelected = facingSelected,
                    canBeReplayed = replay
                };
            }
        }
    }
    protected override void setupInternal()
    {
        base.setupInternal();
    }


    protected override void setupDelayed()
    {
        base.setupDelayed();
        // False only when the job is empty or a spawn condition fails. A null brain from the
        // spawner still counts as spawned.
        bool spawned = spawnTalker();
        if (!spawned)
        {
            dematerialize();
        }
    }

    private bool spawnTalker()
    {
        if (string.IsNullOrEmpty(job))
            return false;

        if (spawnConditions != null && spawnConditions.Length > 0)
        {
            // Stops at the first unsatisfied Ticond; the remaining conditions are not evaluated.
            foreach (var ticond in spawnConditions)
            {
                bool b = ticond.IsSatisfied();
                if (!b)
                {
                    return false;
                }
            }
            
        }
    
        // spawn 
        TinySpawner spawner = new TinySpawner(job, transform);
        spawner.attach(this);
        
        spawner.generate(
            onSpawned: (brain) =>
        {
            critterToTalkTo = brain;
            // A null brain is only logged. The talker stays null, and the Ticouts below still run.
            if (critterToTalkTo == null)
            {
                Debug.LogError("NpcDialog : can't solve brain (job=" + job + ")");
            }
            else
            {
                kCritterExpress = critterToTalkTo.GetCapacityOfType<KappaToExpress>();
                ReevalExpressivity(); 
            }
            if (facingLeft && critterToTalkTo != null)
            {
                critterToTalkTo.Appearance.FlipVisual(true);
            }
            execTicouts();
        }, 
            allowUsed: allowTinySharing);

        // Returns true as soon as generate has been called, whatever the onSpawned callback later
        // receives.
        return true;       

    }

    private void execTicouts()
    {
        if (spawnTicouts != null && spawnTicouts.Length > 0)
        {
            foreach (var ticout in spawnTicouts)
            {
                ticout.Execute();
            }
        }
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        // Re-evaluates only after the spawn callback has cached the talker's capacity.
        if (kCritterExpress != null)
            ReevalExpressivity();
    }

    #region teardown

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        // Dematerializing the NPC also dematerializes the critter it spawned.
        if (critterToTalkTo != null)
            critterToTalkTo.dematerialize();  
    }

    #endregion teardown
    

    protected void solveNextDialog()
    {
        nextDialog = getFirstAvailableDialog();
        // Findable only while some dialog is available. Example: three dialogs, all played and
        // none replayable, leaves it unfindable.
        SetFindable(HasNextDialog);
    }

    #region events
    protected override void ReactFindableStateChange()
    {
        bool v = base.Verbosity;
        base.ReactFindableStateChange();
        // Re-solved only when the object turns findable. If nothing is available, solveNextDialog
        // switches findability back off.
        if (IsFindable())
        {
           solveNextDialog();
        }
    }

    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);
        if (Talker == null)
            return;

        if (kCritterExpress != null)
        {
            ReevalExpressivity(); 
        }
    }

    #endregion events

    #region interactions

    public override void StartInteraction(BrainBase brain, string action)
    {
        bool v = base.Verbosity;
        if (Talker == null)
        {
            v = base.Verbosity;
            return;
        }

        // Availability is read again here rather than taken from nextDialog, so a dialog played
        // since the last solve is not picked.
        NpcDialog dialog = getFirstAvailableDialog();
        if (dialog == null)
        {
            v = base.Verbosity;
            return;
        }

        // Hidden while the dialog plays. OnDialogFinished makes it findable again.
        SetFindable(false);
        DataDialogParameters settings = dialog.Settings;
        // Adds a half-second delay after the dialog on the copy built by Settings.
        settings.delayAfter = 0.5f;
        TiniesDialogMgr.Instance.callDialogByUid(dialog.duid, settings, OnDialogFinished);
    }

    private void OnDialogFinished()
    {
        SetFindable(true);
    }

    private NpcDialog getFirstAvailableDialog()
    {
        // Array order sets priority. Example: [A played and not replayable, B available, C
        // available] returns B.
        for(int i = 0; i < dialogs.Length; i++)
        {
            NpcDialog dialog = dialogs[i];
            if (dialog.IsAvailable)
                return dialog;
        }
        return null;
    }
    #endregion interactions


    #region express

    /// <summary>
    /// Replaces the base preset expression with the next dialog's Phyla on the talker. It shows
    /// nothing without a cached capacity, a next dialog, or that Phyla.
    /// </summary>
    protected override void OnExpressingStart()
    {
        if (kCritterExpress == null)
            return;
        if (nextDialog == null)
            return;
        if (nextDialog.expressOnActivity == null)
            return ;
        // Passes a Clone of the configured Phyla rather than the dialog's own instance.
        kCritterExpress.Express(nextDialog.expressOnActivity.Clone(),duration:0);
    }

    protected override void OnExpressingStop()
    {
        // The capacity may still be null before the talker spawns, hence the null-conditional.
        kCritterExpress?.Stop();
    }

    #endregion express

    #region feedbacks

    /// <summary>
    /// Sets the talker's side-sitting pose and flips it, then orders a teleport to destination
    /// through a by-reference selector with resetState false. Logs and returns when there is no
    /// talker.
    /// </summary>
    public void Teleport(Transform destination)
    {
        if (critterToTalkTo == null)
        {
            Debug.LogError(getStamp() + " /! no critter to teleport @" + destination, this);
            return;
        }

        BrainSelector selector = new BrainSelector()
        {
            selector = BrainSelector.SelectorType.ByReference,
            reference = critterToTalkTo
        };
        critterToTalkTo.Appearance.SetBool("sideSitting", true);
        critterToTalkTo.Appearance.FlipVisual(true);

        TicoutOrderToTeleport caller = new TicoutOrderToTeleport
        {
            brainToOrder = selector,
            destination = destination,
            resetState = false,
            overrideFlip = false,
            flip = TicoutOrder.Flip.Right

        };
        caller.Execute();
    }
    #endregion feedbacks

    public override string stringify()
    {
        string s = base.stringify();
        if (!HasNextDialog)
        {
            s += "[no dialog]";
        }
        else
        {
            s += "\nnext dialog : " + nextDialog.duid;
        }
        return s;
    }
}
