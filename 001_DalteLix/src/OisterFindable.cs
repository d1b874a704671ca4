/*
 * Base for objects that finders can detect. It keeps a findable flag and remembers it across
 * dematerialize and materialize. Each find or unfind is split into a general callback, plus a
 * selection callback when the finder reports a selection. The selection hooks set the focus flag
 * that IsFocusedBySelection reports, and the shown overrides call base so that flag and logging
 * stay in step.
 */
using Cysharp.Threading.Tasks;
using fwp.industries;
using fwp.industries.facebook;
using UnityEngine;

public abstract class OisterFindable : OisterBase, IFindable
{
    [SerializeField] private bool startFindable = true;
    [SerializeField, ReadOnly] private bool findable;
    /// <summary>
    /// Holds the findable state while the object is dematerialized; build seeds it from
    /// startFindable.
    /// </summary>
    bool _buffFindable;
    Transform IFindable.transform => transform;
    [SerializeField, ReadOnly] bool foundBySelection = false;




    protected override void build()
    {
        base.build();
        _buffFindable = startFindable;
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
        SetFindable(_buffFindable);
    }
    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        // Saves the current state before forcing it off, so an object made unfindable with
        // SetFindable(false) comes back unfindable on the next materialize.
        _buffFindable = findable;
        SetFindable(false);
    }

    public void SetFindable(bool value)
    {
        // Setting the same value again returns early, so ReactFindableStateChange fires only on
        // real changes.
        if (findable == value)
        {
            return;
        }
        findable = value;
        ReactFindableStateChange();

    }
    protected virtual void ReactFindableStateChange()
    {

    }

    public bool IsFindable()
    {
        return findable;
    }

    public virtual bool IsSatisfiedBy(BrainBase brain)
    {
        return true;
    }

    void IFindable.FoundBy(BrainBase brain, bool isSelection)
    {
        // The general hook always runs before the selection hook for the same find.
        FoundBy(brain);


        if (isSelection)
        {
            FoundBySelection(brain);
        }

    }

    void IFindable.UnfoundBy(BrainBase brain, bool isSelection)
    {
        UnfoundBy(brain);

        if (isSelection)
        {
            UnfoundBySelection(brain);
        }
    }

    protected virtual void FoundBy(BrainBase brain)
    {
        logLocal("found by " + brain.name, brain);
    }

    protected virtual void UnfoundBy(BrainBase brain)
    {
        logLocal("un-found by " + brain.name, brain);
    }

    protected virtual void FoundBySelection(BrainBase brain)
    {
        foundBySelection = true;
    }

    protected virtual void UnfoundBySelection(BrainBase brain)
    {
        foundBySelection = false;
    }

    protected bool IsFocusedBySelection()
    {
        return foundBySelection;
    }

    public override string stringifyOneLiner()
    {
        string str = base.stringifyOneLiner();
        // Outside play mode only the authored start value is shown; in play mode the live findable
        // and focus flags are shown.
        if (!Application.isPlaying)
        {
            if (!startFindable)
            {
                str = str + " " + "!findable";
            }

        }
        else
        {
            if (IsFindable())
            {
                str = $"{str} {"+findable"}";
            }
            else
            {
                str = str + " " + "!findable";
            }

            if (IsFocusedBySelection())
            {
                str = str + " " + "+focus";
            }
            else
            {
                str = str + " " + "!focus";
            }
        }

        return str;
    }

    public override string stringify()
    {
        return base.stringify()
            + stringifyFormatStatus(IsFindable(), "findable")
            + stringifyFormatStatus(startFindable, "start findable")
            + stringifyFormatStatus(IsFocusedBySelection(), "focused")
            ;
    }

    [ContextMenu("(runtime) toggle findability")]
    void cmToggleFindability()
    {
        // Only acts in play mode.
        if (Application.isPlaying)
        {
            SetFindable(!findable);
        }
    }

}
