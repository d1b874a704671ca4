/*
 * A state built from sub-states. Each override runs the base behaviour first, then forwards the
 * call to every sub-state in the order they were added. Button-down and button-up stop at the
 * first handler that returns true, while the d-pad hooks forward to all sub-states and report the
 * input as unhandled.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class MachinaStateComposite : MachinaState
{
    private List<MachinaState> subStates;

    protected MachinaStateComposite()
    {
        subStates = new List<MachinaState>();
    }

    protected void AddSubState(MachinaState state)
    {
        // Adding the same state twice is ignored, so it receives each call only once.
        if (!subStates.Contains(state))
        {
            subStates.Add(state);
        }
    }

    /// <summary>
    /// Sub-states added after this call do not get the controller until it runs again.
    /// </summary>
    public override void SetController(KappaController controller)
    {
        base.SetController(controller);
        foreach (var state in subStates)
        {
            state.SetController(controller);
        }
    }

    public override void OnEnter()
    {
        // The base clears the composite's own stick values before the sub-states reset theirs.
        base.OnEnter();
        foreach (var state in subStates)
        {
            state.OnEnter();
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        foreach (var state in subStates)
        {
            state.OnExit();
        }
    }

    public override void OnSelection()
    {
        base.OnSelection();
        foreach (var state in subStates)
        {
            state.OnSelection();
        }
    }

    public override void OnDeselection()
    {
        base.OnDeselection();
        foreach (var state in subStates)
        {
            state.OnDeselection();
        }
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);
        foreach (var state in subStates)
        {
            state.UpdateMasta(dt);
        }

    }

    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);
        foreach (var state in subStates)
        {
            state.FixedUpdateMasta(fdt);
        }
    }

    /// <summary>
    /// The value is stored on the composite as well as in each sub-state, so both can query the
    /// stick direction.
    /// </summary>
    public override void OnJoyLeft(Vector2 value)
    {
        base.OnJoyLeft(value);
        foreach (var state in subStates)
        {
            state.OnJoyLeft(value);
        }
    }

    public override void OnJoyRight(Vector2 value)
    {
        base.OnJoyRight(value);
        foreach (var state in subStates)
        {
            state.OnJoyRight(value);
        }
    }

    public override void OnHorizontalJoyLeft(float value)
    {
        base.OnHorizontalJoyLeft(value);
        foreach (var state in subStates)
        {
            state.OnHorizontalJoyLeft(value);
        }
    }

    public override void OnVerticalJoyLeft(float value)
    {
        base.OnVerticalJoyLeft(value);
        foreach (var state in subStates)
        {
            state.OnVerticalJoyLeft(value);
        }
    }

    public override bool OnDPadDown(InputDPad dPadType)
    {
        base.OnDPadDown(dPadType);
        foreach (var state in subStates)
        {
            state.OnDPadDown(dPadType);
        }
        // Sub-state results are discarded, and the composite always reports the d-pad as
        // unhandled.
        return false;
    }

    public override bool OnDPadUp(InputDPad dPadType)
    {
        base.OnDPadUp(dPadType);
        foreach (var state in subStates)
        {
            state.OnDPadUp(dPadType);
        }
        return false;
    }

    public override void OnButtonDownFromPreviousState(InputButtons buttonType)
    {
        base.OnButtonDownFromPreviousState(buttonType);
        foreach (var state in subStates)
        {
            state.OnButtonDownFromPreviousState(buttonType);
        }
    }
    public override bool OnButtonDown(InputButtons buttonType)
    {
        // If the composite's own handling consumes the button, no sub-state sees it. Otherwise the
        // first sub-state that returns true stops the rest: with [S1,S2,S3] and S2 handling the
        // button, S3 is skipped.
        if (base.OnButtonDown(buttonType))
            return true;

        foreach (var state in subStates)
        {
            if (state.OnButtonDown(buttonType))
                return true;
        }

        return false;
    }

    public override bool OnButtonUp(InputButtons buttonType)
    {
        // The base result is not used here, so only sub-states can mark the release as handled.
        base.OnButtonUp(buttonType);
        foreach (var state in subStates)
        {
            if (state.OnButtonUp(buttonType))
                return true;
        }

        return false;
    }

    public override void OnDrawGizmosSelected()
    {
        // Only sub-states draw gizmos; the base is not called.
        foreach (var state in subStates)
        {
            state.OnDrawGizmosSelected();
        }
    }
}
