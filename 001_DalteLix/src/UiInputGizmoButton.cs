/*
 * A button gizmo that shows the active controller's icon for an input mapping and drives its look
 * through Animator triggers. It subscribes to controller swaps only while visible and unsubscribes
 * on destroy. Each swap, and each style change, fetches a new icon for inputSelector in
 * inputStyle. The set methods and setInteractivity only change the state, which fires the matching
 * trigger.
 */
using TMPro;
using UnityEngine;

using UnityEngine.UI;

public class UiInputGizmoButton : TinyObjectUi, TiniesControllerSwapper.iControllerSwapper
{
    /// <summary>
    /// The animator trigger names must match these values. None is never assigned in this class.
    /// </summary>
    public enum GizmoButtonState
    {
        None,
        Hidden,
        Ghost,
        Normal,
        Disabled
    }

    public Animator      animator;
    public Image         buttonIcon;
    [SerializeField]
    private ActionVerb.Style inputStyle = ActionVerb.Style.white;

    public TextMeshProUGUI tmpLabel;

    [SerializeField]
    [ReadOnlyAttribute]
    private GizmoButtonState _state;

    [SerializeField]
    private InteractableInputSelector inputSelector;

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.Input || Terbosity.Interactor;
    }

    private GizmoButtonState State
    {
        get => _state;
        set
        {
            _state = value;
            // Fires a trigger named after the enum value, for example "Ghost", on every
            // assignment, even when the value does not change.
            animator.SetTrigger(_state.ToString());
        }
    }

    protected override void setupInternal()
    {
        base.setupInternal();
    }

    public void setDisabled()
    {
        State = GizmoButtonState.Disabled;
    }

    public void setNormal()
    {
        State = GizmoButtonState.Normal;
    }

    public void setGhost()
    {
        State = GizmoButtonState.Ghost;
    }

    public void setHidden()
    {
        State = GizmoButtonState.Hidden;
    }

    public void setStyle(ActionVerb.Style style)
    {
        // Fetches the icon again at once, so the new style shows without waiting for a controller
        // swap.
        inputStyle = style;
        this.doSwapControllerIcons();
    }

    public void setLabel(string label)
    {
        // Without a label object this does nothing. Otherwise it sets the text and enables the
        // label in case it was off.
        if (tmpLabel == null)
            return;

        tmpLabel.SetText(label);
        tmpLabel.enabled = true;
    }

    protected override void applyVisiblity(bool visible)
    {
        base.applyVisiblity(visible);
        // Controller swaps reach this button only while it is visible.
        TiniesControllerSwapper.subReact(this, visible);
    }

    public void setInteractivity(bool interactible)
    {
        // A non-interactive button is hidden, not shown as Disabled.
        if (interactible)
        {
            State = GizmoButtonState.Normal;
        }
        else
        {
            State = GizmoButtonState.Hidden;
        }
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        TiniesControllerSwapper.subReact(this, false);
    }

    public void doSwapControllerIcons()
    {
        // A missing selector returns silently. A missing icon or a missing active controller logs
        // an error and leaves the sprite as it was.
        if (inputSelector == null)
            return;

        if (buttonIcon == null)
        {
            Debug.LogError("input.gizmo swap/refresh: ISSUE no icon render ? " + name, this);
            return;
        }

        var ctrl = TiniesControllerSwapper.GetActiveController();
        if (ctrl == null)
        {
            Debug.LogError("input.gizmo.swap: ISSUE no preset possible ?");
            return;
        }

        buttonIcon.sprite = ctrl.getIconByMapping(inputSelector, inputStyle);
  }

  public override string stringifyOneLiner()
  {
    return base.stringifyOneLiner() + " STATE?" + State.ToString();
  }
}
