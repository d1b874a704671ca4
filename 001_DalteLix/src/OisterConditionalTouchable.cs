/*
 * Adds a set of conditions to a touchable object that can block interaction and that drive
 * condition icons. The condition array is fetched once in build through the subclass's GetTiconds,
 * and every later check uses that same array. CanInteract first lets a subclass adjust the
 * conditions for the asking brain and then evaluates them, unless actionAlwaysAvailable skips that
 * check. Selection events and dematerialize hide or show the icons at ticondsPosition, and
 * materialize registers the object with TinyFacebook.
 */
using fwp.industries.facebook;
using DalteLix.Tico;
using UnityEngine;

/** 
 * a Oister should not be passive
 * 
 */
public abstract class OisterConditionalTouchable : OisterTouchable
{
    // #1 - Actioner
    [Header("ticonds")]
    [Tooltip("input gizmo : don't show action verb if ticonds are NOK")]
    public bool hideInputOnTicondNOK = false;

    [Tooltip("condition gizmo : with icons illustrating active condition")]
    [SerializeField] private bool showTiconds = false;
    [VisibleWhenBool("showTiconds", true)]
    public Transform ticondsPosition;

    /// <summary>
    /// False both for a null array (before build, or when GetTiconds returns null) and for an empty
    /// one.
    /// </summary>
    public bool HasTiconds => _ticonds != null && _ticonds.Length > 0;

    Ticond[] _ticonds;

    protected abstract Ticond[] GetTiconds();

    /// <summary>
    /// Reads the array as it currently stands, with no per-brain adjustment; CanInteract goes
    /// through EvalTiconds so that the subclass adjustment runs first.
    /// </summary>
    public bool IsTicondsOk => TicoUtility.ConditionsAreSatisfied(_ticonds);

    [Tooltip("if true : action will happens even if condition is not satisfied")]
    [SerializeField]
    protected bool actionAlwaysAvailable = false;


    protected override void build()
    {
        base.build();

        // Fetched only here, so anything GetTiconds would return later is not seen unless build
        // runs again.
        _ticonds = GetTiconds();
    }

    protected override bool MustShowGizmoInputUi()
    {
        // The input prompt is hidden only when this option is on and the conditions fail; in every
        // other case the base class decides.
        if (hideInputOnTicondNOK &&
            !IsTicondsOk)
        {
            return false;
        }

        return base.MustShowGizmoInputUi();
    }

    protected override void reactMaterialize() // unlike objectcontroller state/act, it's possible that Oister are materialized before being registered to facebook
    {
        base.reactMaterialize();

        TinyFacebook.sub(this);
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();

        TicondVisualUtility.Hide(_ticonds);
    }

    protected override void UnfoundBySelection(BrainBase brain)
    {
        base.UnfoundBySelection(brain);

        TicondVisualUtility.Hide(_ticonds);
    }

    public override bool CanInteract(BrainBase brain)
    {
        if (actionAlwaysAvailable == false &&
            EvalTiconds(brain) == false)
        {
            return false;
        }

        return base.CanInteract(brain);
    }

    bool EvalTiconds(BrainBase brain)
    {
        // The subclass may change the shared array for this brain before the check, so a later
        // read of IsTicondsOk elsewhere sees whatever that change left behind.
        CustomizeConditionsFor(brain, _ticonds);
        return IsTicondsOk;
    }

    //-----------------------------------------------------------
    // InteractionEvents 
    //-----------------------------------------------------------

    protected override void InteractionBecameAvailableForSelection(BrainBase brain)
    {
        base.InteractionBecameAvailableForSelection(brain);

        // While the conditions block the action, the icons are hidden as long as the interaction
        // is selectable. They are shown only when the check is skipped and MustShowTiconds agrees.
        if (HasTiconds &&
            actionAlwaysAvailable == false)
        {
            TicondVisualUtility.Hide(_ticonds);
            return;
        }

        if (actionAlwaysAvailable &&
            MustShowTiconds())
        {
            TicondVisualUtility.Display(_ticonds, ticondsPosition.position);
        }
    }

    protected override void InteractionBecameUnavailableForSelection(BrainBase brain)
    {
        base.InteractionBecameUnavailableForSelection(brain);

        // Once the interaction stops being selectable, the icons are shown whatever
        // actionAlwaysAvailable says, provided MustShowTiconds allows it.
        if (MustShowTiconds())
        {
            TicondVisualUtility.Display(_ticonds, ticondsPosition.position);
        }
    }


    protected virtual void CustomizeConditionsFor(BrainBase brain, Ticond[] ticonds)
    {
    }

    protected virtual bool MustShowTiconds()
    {
        if (!HasTiconds)
        {
            return false;
        }

        // Without an anchor nothing is shown, because Display reads ticondsPosition.position.
        if (showTiconds &&
            ticondsPosition == null)
        {
            return false;
        }

        return showTiconds;
    }

    //-----------------------------------------------------------
    // Debug
    //-----------------------------------------------------------

    public override string stringify()
    {
        string str = base.stringify();

        if (IsReadyDelayed)
        {
            str += stringifyFormatStatus(MustShowTiconds(), "MustShowTiconds");
            str += stringifyFormatStatus(IsTicondsOk, "IsTicondsOk");

            if (HasTiconds)
            {
                str += "\nTICONDS x" + _ticonds.Length;
                foreach (Ticond ticond in _ticonds)
                {
                    if (ticond != null)
                    {
                        str += "\n" + ticond.stringify();
                    }
                }
            }     
        }

        return str;
    }


    protected override void evalSanityCheck()
    {
        base.evalSanityCheck();

        if (Application.isPlaying &&
            showTiconds)
        {
            // These checks run only in play mode because _ticonds is filled at build time.
            sanityAppendState("ticonds[]x & show ? but empty", _ticonds.Length > 0);
            sanityAppendState("ticonds.show ? position", ticondsPosition != null);
        }
    }
}
