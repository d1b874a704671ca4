/*
 * Conditional interactable that runs its configured Ticouts. Its conditions are the inspector
 * ticonds array. An interaction marks the TaveUnlockable save as used, hides the object if
 * oneShot, and executes the Ticouts one frame later in a coroutine. On materialize, a oneShot
 * already marked used in its save stays hidden.
 */
using System.Collections;
using UnityEngine;
using fwp.save;
using DalteLix.Tico;

public class OisterTico : OisterConditionalTouchable, iTiniesSavable
{
    public bool oneShot;
    [SerializeReference, SubclassSelector] public Ticout[] ticouts;
    [SerializeReference, SubclassSelector] public Ticond[] ticonds;

    [ContextMenu("rollback one shot")]
    private void cmRollbacOneShot()
    {
        // Only restores findability. The save stays set, so a oneShot is hidden again at its next
        // materialize.
        SetFindable(true);
    }
    

    public bool HasTicouts => ticouts != null && ticouts.Length > 0;

    #region save

    private TaveUnlockable Save => SaveBlob as TaveUnlockable;
    public override iTinyBlob createBlob()
    {
        return new TaveUnlockable(this);
    }

    /// <summary>
    /// False when there is no save blob, so without one a oneShot is hidden only by
    /// StartInteraction's SetFindable call.
    /// </summary>
    public bool IsUsed => Save != null && Save.IsUnlock;

    public bool IsAvailableToBeUsed
    {
        get
        {
            // Unavailable only when oneShot is set and the save is used.
            if (oneShot && IsUsed)
            {
                return false;
            }
            return true;
        }
    }

    #endregion

    protected override Ticond[] GetTiconds()
    {
       
        return ticonds;
    }


    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        if (oneShot && IsUsed)
        {
            SetFindable(false);
        }
        TinyFacebook.sub(this);
    }

    public override void StartInteraction(BrainBase brain, string actionUid)
    {

        if (!IsUsed)
        {
            // Save is only written when a save blob exists.
            Save?.Set(true);
        }


        if (oneShot)
        {
            SetFindable(false);
        }

        
        StartCoroutine(execWaitForDematerializationAndExecuteTicouts());
    }

    IEnumerator execWaitForDematerializationAndExecuteTicouts()
    {
        // Ticouts run one frame after StartInteraction, after the findability change. Null entries
        // are skipped.
        yield return null;
        if (ticouts != null && ticouts.Length > 0)
        {
            foreach (var ticout in ticouts)
            {
                if (ticout == null) continue;
                ticout.Execute();
            }
        }
    }



    protected override void evalSanityCheck()
    {
        base.evalSanityCheck();
        foreach (var o in ticouts)
        {
            // Adds one state per entry, failing for each null Ticout.
            sanityAppendState("null ticout", o != null);
        }
    }

    public override string stringifyOneLiner()
    {
        string s = base.stringifyOneLiner();
        if (Save != null)
        {
            if (IsUsed)
                s += " +USED";
            // A used oneShot gets both the USED and CONSUMED marks.
            if (oneShot && IsUsed)
                s += " +CONSUMED";
        }
        return s;
    }
    public override string stringify()
    {
        string s = base.stringify();
        s += stringifyFormatStatus(oneShot, "OneShot");
        s += stringifyFormatStatus(IsUsed, "IsUsed");
        s += stringifyFormatStatus(IsAvailableToBeUsed, "IsAvailableToBeUsed");

        if (HasTicouts)
        {
            s += "\nTICOUTS x" + ticouts.Length;
            foreach (Ticout t in ticouts)
            {
                if (t == null)
                    continue;
                s += "\n" + t.GetType();
            }
        }

        return s;
    }
}
