/*
 * Base for a canvas that opens and closes through the "open" bool on an Animator found on the same
 * GameObject, set up in uiCreate. open shows the canvas, sets the bool, then waits for layer 0 to
 * enter and leave its "open" or "close" state before calling openAfter. close does the same with
 * the bool cleared and then destroys the whole GameObject in closeAfter. Subclasses hook in
 * through the Before and After methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public abstract class UiOpenCloseObject : TinyObjectUiCanvas
{
    private const string animator_bool_open = "open";
    private const string animator_state_open = "open";
    private const string animator_state_close = "close";
    private const string animator_state_opened = "idle";

    private Animator anim;
    private Coroutine co_opening;
    private Coroutine co_closing;

    protected override void uiCreate()
    {
        base.uiCreate();
        anim = this.GetComponent<Animator>();
    }

    public void open()
    {
        openBefore();
        co_opening = StartCoroutine(openProcess());
    }

    protected virtual void openBefore()
    {
        show();
    }

    private IEnumerator openProcess()
    {
        anim.SetBool(animator_bool_open, true);
        // The first loop waits for the animator to enter a state. Without it, the second loop
        // would end at once on the frame the bool is set, before the state has changed.
        while (isAnimating() == false) { yield return null; }
        while (isAnimating()) { yield return null; }

        openAfter();
    }

    private bool isAnimating()
    {
        var current = anim.GetCurrentAnimatorStateInfo(0);
        if (current.IsName(animator_state_open))
            return true;
        if (current.IsName(animator_state_close))
            return true;
        return false;
    }

    protected virtual void openAfter()
    {
        if (co_opening != null)
        {
            StopCoroutine(co_opening);
        }
        // Clearing the handle marks the open sequence as done. Overrides should call the base
        // method to keep this.
        co_opening = null;
    }

    public void close()
    {
        closeBefore();
        co_closing = StartCoroutine(closeProcess());
    }

    protected virtual void closeBefore()
    {

    }


    private IEnumerator closeProcess()
    {
        anim.SetBool(animator_bool_open, false);
        while (isAnimating() == false) { yield return null; }
        while (isAnimating()) { yield return null; }

        closeAfter();
    }

    protected virtual void closeAfter()
    {
        if (co_closing != null)
        {
            StopCoroutine(co_closing);
        }
        co_closing = null;
        // Closing is one-way: the GameObject is destroyed, so a closed object cannot be opened
        // again.
        Object.Destroy(this.gameObject);
    }

}
