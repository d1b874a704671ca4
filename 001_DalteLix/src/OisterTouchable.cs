/*
 * Base class for touch interactables. It hands the inspector InteractableInput to the interaction
 * system and manages an optional Phyla expression. setupInternal builds _expressPhyla from the
 * preset. Materializing and selection becoming available call ReevalExpressivity, which subclasses
 * can redirect through MustExpress and the start and stop hooks. The expression is stopped when
 * the object is no longer findable, dematerializes, or its interaction becomes unavailable.
 */
using DalteLix.Newton;
using DalteLix.Phyla;
using UnityEngine;


public abstract class OisterTouchable : OisterTriggerAreaInteractable, ITouchable
{
    [SerializeField] protected InteractableInput interaction;

    [Header("phylas on available content")]
    [SerializeField] private PresetPhyla expressOnActivity;
    protected Phyla _expressPhyla;

    public InteractableInput ProvideInteractionInfo()
    {
        return interaction;
    }
    protected override InteractableInput SolveInteractableInput()
    {
        return interaction;
    }

    protected override void setupInternal()
    {
        base.setupInternal();

        // copie les phylas
        if (expressOnActivity != null)
        {
            // The working instance is built from the preset at setup. It stays null without a
            // preset, which makes the default start and stop calls do nothing.
            _expressPhyla = expressOnActivity.Copy();
        }
    }

    protected override void validate(bool force = false)
    {
        base.validate(force);
        // Validation of the interaction runs only when one is assigned, forced or not.
        if (interaction != null)
        {
            // A true result means the interaction was taken from resources, so the object is
            // marked dirty.
            bool extractedFromResources = interaction.validate(this);
            if (extractedFromResources)
                setDirty("+interaction");
        }
    }

    #region evals

    protected override void evalSanityCheck()
    {
        base.evalSanityCheck();
        string intCheck = interaction.sanity();
        sanityAppendState(intCheck, string.IsNullOrEmpty(intCheck));
    }

    #endregion evals

    #region events
    protected override void ReactFindableStateChange()
    {
        base.ReactFindableStateChange();
        if (!IsFindable())
        {
            OnExpressingStop();
        }
    }
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        // Registered under ITouchable and under its own type.
        TinyFacebook.sub<ITouchable>(this);
        TinyFacebook.sub(this);
        ReevalExpressivity();
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        OnExpressingStop();
    }


    protected override void InteractionBecameAvailableForSelection(BrainBase brain)
    {
        base.InteractionBecameAvailableForSelection(brain);
        ReevalExpressivity();
    }
    protected override void InteractionBecameUnavailableForSelection(BrainBase brain)
    {
        base.InteractionBecameUnavailableForSelection(brain);
        OnExpressingStop();
    }



    #endregion events

    #region express


    /// <summary>
    /// By default, expression is wanted whenever a preset exists. Subclasses override this to add
    /// conditions.
    /// </summary>
    protected virtual bool MustExpress()
    {
        return expressOnActivity != null;
    }

    protected void ReevalExpressivity()
    {
        // Without a preset nothing starts or stops here, even in subclasses such as
        // OisterNpcDialogs that express a dialog's Phyla.
        if (expressOnActivity == null)
            return;
        if (MustExpress())
        {
            OnExpressingStart();
        }
        else
        {
            OnExpressingStop();
        }
    }


    protected virtual void OnExpressingStart()
    {
        _expressPhyla?.DisplayAt(uiPosition);
    }



    protected virtual void OnExpressingStop()
    {
        _expressPhyla?.Hide();
    }
    #endregion express

    public override string stringify()
    {
        string s = base.stringify();
        s += stringifyFormatStatus(expressOnActivity != null, "express.preset");
        s += stringifyFormatStatus(_expressPhyla != null, "express.presence");
        if (_expressPhyla != null)
        {
            s += stringifyFormatStatus(_expressPhyla.IsVisible, "express.visible");
        }
        return s;
    }
}
