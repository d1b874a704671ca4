/*
 * Shows controller hints next to whatever the player can currently interact with. A caller passes
 * an InteractableInput to InjectInteractionUI and can pass a world Transform to
 * setFollowTransform. refreshGizmo then shows one reminder, chosen from the gamepad or keyboard
 * array by the input's section and by whether a keyboard is detected. While visible, each update
 * tick projects the followed position into canvas space and moves the visible reminders there, and
 * a controller swap re-runs refreshGizmo with the stored context.
 */
using System;
using System.Threading;
using fwp.halpers;
using UnityEngine;

/*
 * Component for gameobject which are suppose to handle player interaction
 * (by overriding: TinyObject:activateInteractor or TinyObject:deactivateInteractor)
 * can give follow transform to follow the interacted object on screen with its ui controls
 */
public class ContextActionUIMgr : TinyObjectUiCanvas, TiniesControllerSwapper.iControllerSwapper
{

    /// <summary>
    /// Context currently displayed. InjectInteractionUI compares against it to skip repeats, and
    /// HideInteractionUI clears only when asked for this same context or for none.
    /// </summary>
    [Header("context action")]
    InteractableInput _activeInputContext;

    #region private
    [SerializeField, ReadOnly]
    private Transform positionToFollow;
    [SerializeField, ReadOnly]
    private Vector3 lastAlignPosition;
    private CancellationTokenSource cts;
    /// <summary>
    /// Indexed by section value: slot i is the reminder for section i, and refreshGizmo never sets
    /// up or hides slot 0. keyboardGizmos uses the same layout.
    /// </summary>
    [SerializeField]
    UiControlsReminder[] gamepadGizmos;
    [SerializeField]
    UiControlsReminder[] keyboardGizmos;
    #endregion

    protected override bool isVerbose() => base.isVerbose() || Terbosity.IsToggled(TerbositySection.interactor);
    /// <summary>
    /// Re-queried on every read, so each loop iteration in refreshGizmo asks the swapper again.
    /// </summary>
    public bool IsKeyboard => TiniesControllerSwapper.ExtractKeyboard() != null;
    protected override void uiCreate()
    {
        base.uiCreate();
        foreach(var gizmo in gamepadGizmos)
        {
            if(gizmo == null)
            {
                continue;
            }
            gizmo.transform.localPosition = Vector2.zero;
        }
        foreach (var gizmo in keyboardGizmos)
        {
            if (gizmo == null)
            {
                continue;
            }
            gizmo.transform.localPosition = Vector2.zero;
        }
    }

    #region gamecode
    /// <summary>
    /// Called by the controller swapper while subscribed. It re-applies the stored context so the
    /// reminder moves between the gamepad and keyboard arrays.
    /// </summary>
    public void doSwapControllerIcons()
    {
        refreshGizmo(_activeInputContext);
    }
    
    /// <summary>
    /// Returns this when a new context is displayed. Returns null when the context is missing,
    /// fails isValid(false), or equals the one already shown. A pending token is cancelled before
    /// the equality check, so even a repeated context cancels it.
    /// </summary>
    public ContextActionUIMgr InjectInteractionUI(InteractableInput interact)
    {
        if(interact == null)
        {
            Debug.LogError("no input interact context given ?");
            return null;
        }
        if(!interact.isValid(false))
        {
            Debug.Log(interact.stringify());
            return null;
        }

        // cancel previous gizmo if any (can be cancelled by user with controller input)
        if (cts != null)
        {
            cts.Cancel();
            cts.Dispose();
            cts = null;
        }

        // already showing injection... no need to do anything if it's the same
        if (interact.Equals(_activeInputContext))
        {
            return null;
        }

        return refreshGizmo(interact);
    }
    /// <summary>
    /// Stores the context and shows the canvas only for a positive section value, then sets up one
    /// reminder and hides the rest. For example, section 2 with no keyboard calls
    /// gamepadGizmos[2].Setup and hides every other gamepad slot from 1 up, plus all keyboard slots
    /// from 1 up. Section 0 hides the canvas and every slot from 1 up.
    /// </summary>
    private ContextActionUIMgr refreshGizmo(InteractableInput interact)
    {
        _activeInputContext = interact;

        int pad_section_length = (int)interact.getSection();
        if (pad_section_length > 0)
        {
            // first element is null
            show();
        }
        else
        {
            hide();
        }

        for (int i = 1; i < gamepadGizmos.Length; i++)
        {
            if(!IsKeyboard && i == pad_section_length)
            {
                gamepadGizmos[i].Setup(interact);
            }
            else
            {
                gamepadGizmos[i].hide();
            }
        }
        for (int i = 1; i < keyboardGizmos.Length; i++)
        {
            if (IsKeyboard && i == pad_section_length)
            {
                keyboardGizmos[i].Setup(interact);
            }
            else
            {
                keyboardGizmos[i].hide();
            }
        }
        return this;
    }
    #endregion

    #region visibility
    /// <summary>
    /// Becoming visible subscribes to controller swaps and opts into the update loop that
    /// repositions the reminders. Hiding undoes both, so a hidden manager neither follows its
    /// target nor reacts to device changes.
    /// </summary>
    protected override void applyVisiblity(bool visible)
    {
        base.applyVisiblity(visible);

        if (visible)
        {
            TiniesControllerSwapper.subReact(this, true);
            optin_update(1u);
        }
        else
        {
            TiniesControllerSwapper.subReact(this, false);
            optout_update();
        }
    }

    /// <summary>
    /// Unsubscribes so the swapper stops calling this component after it is destroyed.
    /// </summary>
    protected override void onDestroy()
    {
        base.onDestroy();
        TiniesControllerSwapper.subReact(this, false);

    }
    #endregion

    /**
     * Position instant du ui canvas avec la world pos de l'objet
     */
    public void setFollowTransform(Transform target)
    {
        // store target to follow
        positionToFollow = target;
        // Positions the reminders at once instead of waiting for the next update tick. A null
        // target is stored but leaves them where they are.
        if (positionToFollow != null)
        {
            updateActiveGizmoPosition();
        }
    }

    #region effacage
    private void HideInteractionUI() => HideInteractionUI(null);
    /// <summary>
    /// A null argument clears unconditionally. A non-null one is ignored unless it is the active
    /// context, so one interactor leaving cannot erase hints injected by another.
    /// </summary>
    public void HideInteractionUI(InteractableInput interactCtx)
    {
        // only cancel injection if the injection is the same
        if (interactCtx != null && interactCtx != _activeInputContext) {
            return;
        }
        clearContext();
    }
    /// <summary>
    /// Reminders are hidden first, then the context and target are dropped, then the canvas is
    /// hidden. With the context null, the next InjectInteractionUI is not treated as a repeat.
    /// </summary>
    private void clearContext()
    {
        hideGizmos();
        _activeInputContext = null;
        positionToFollow = null;
        hide();
    }

    private void hideGizmos()
    {
        foreach (var gizmo in gamepadGizmos)
        {
            if (gizmo == null)
            {
                continue;
            }
            gizmo.hide();
        }
        foreach (var gizmo in keyboardGizmos)
        {
            if (gizmo == null)
            {
                continue;
            }
            gizmo.hide();
        }
    }
    #endregion

    protected override void optiUpdate()
    {
        base.optiUpdate();
        updateActiveGizmoPosition();
    }
    protected override void optiLateUpdate()
    {
        base.optiLateUpdate();
    }
    #region wordlUIPos
    /**
     * contextActionGizmos follow the world position
     * each frame
     */
    Vector3 updateActiveGizmoPosition()
    {
        // Without a target, the previous lastAlignPosition is reused rather than reset.
        if (positionToFollow != null)
        {
            lastAlignPosition = HalperUi.WorldToUISpace(CommonUiMgr.instance.canvasUi, positionToFollow.position, TiniesCameraMgr.eye.uCamera);

            // An exact zero result is logged together with the canvas, target and camera for
            // inspection, but the position is still applied.
            if(lastAlignPosition.sqrMagnitude == 0)
            {
                Debug.LogWarning("solved.uipos is 0,0 ??", this);
                Debug.LogWarning("> canvas: " + CommonUiMgr.instance.canvasUi, CommonUiMgr.instance.canvasUi);
                Debug.LogWarning("> follow: " + positionToFollow, positionToFollow);
                Debug.LogWarning("> camera: " + TiniesCameraMgr.eye.uCamera, TiniesCameraMgr.eye.uCamera);
            }
        }

        foreach (var gizmo in gamepadGizmos)
        {
            if(gizmo == null || !gizmo.isVisible())
            {
                continue;
            }
            gizmo.SetPosition(lastAlignPosition);
        }
        foreach (var gizmo in keyboardGizmos)
        {
            if (gizmo == null || !gizmo.isVisible())
            {
                continue;
            }
            gizmo.SetPosition(lastAlignPosition);
        }
        return lastAlignPosition;
    }
    #endregion
}

#region gizmo
public class UiControlReminder : TinyObjectUi
{
    public UiControlReminderInput single;
}
[System.Serializable]
public struct UiControlReminderInput
{
    public UnityEngine.UI.Button canvasButton;
    public UnityEngine.UI.Image canvasImg;
    public TMPro.TextMeshProUGUI tmpLabel;
    public void clear()
    {
        if(canvasButton != null)
        {
            canvasButton.interactable = false;
        }
        if(canvasImg != null)
        {
            canvasImg.enabled = false;
        }
        if(tmpLabel != null)
        {
            tmpLabel.enabled = false;
            tmpLabel.SetText(string.Empty);
        }
    }
    public void setInteractivity(bool flag)
    {
        if (canvasButton != null)
        {
            canvasButton.interactable = flag;
        }
    }
    /// <summary>
    /// The button becomes interactable only when a label component exists, because the flag follows
    /// tmpLabel after it is enabled.
    /// </summary>
    public void setLabel(string label)
    {
        if(tmpLabel != null)
        {
            tmpLabel.SetText (label);
            tmpLabel.enabled = true;
        }
        setInteractivity(tmpLabel != null && tmpLabel.enabled);
    }
    public void setSprite(Sprite spr)
    {
        if(canvasImg != null)
        {
            canvasImg.sprite = spr;
        }
    }
    public void set(string label, Sprite spr)
    {
        setLabel(label);
        setSprite(spr);
    }
}
#endregion

#region wrapper
public class UiControlsReminder : TinyObjectUi
{
    /// <summary>
    /// When true, slots without a matching action are hidden instead of being shown as ghosts.
    /// </summary>
    public bool deactivateOnEmpty;
    public UiInputGizmoButton[] multiples;
    [ReadOnly]
    InteractableInput ii_last;
    protected override bool isVerbose() => base.isVerbose() || Terbosity.IsToggled(TerbositySection.interactor);
    public void clear()
    {
        foreach (var canvas in multiples)
        {
            canvas.setHidden();
        }
    }
    public void resetVisual()
    {
        foreach (var canvas in multiples)
        {
            canvas.setStyle(ActionVerb.Style.white);
            SetupGizmoWithCouple(canvas, null);
        }
    }

    public void SetupStyle(ActionVerb.Style style)
    {
        foreach (var canvas in multiples)
        {
            canvas.setStyle(style);
        }
    }

    /// <summary>
    /// Maps each slot to a direction (slot 0 to value 1, slot 1 to value 2, and so on) and looks
    /// for an action with that direction. If one is found, the slot gets its style and label;
    /// otherwise it falls back to a ghost. The context is kept in ii_last for stringify.
    /// </summary>
    public void Setup(InteractableInput ii)
    {
        show();
        ii_last = ii;
        for (int i = 0; i < multiples.Length; i++) {

            PadSectionDirection wantedInnerSection = (PadSectionDirection)(i + 1);

            ActionVerb avFromDirection = null;
            // There is no break, so if several actions share a direction, the last one in
            // ii.Actions wins.
            foreach (var av in ii.Actions)
            {
                if(av.Input.getDirection() == wantedInnerSection)
                {
                    avFromDirection = av;
                }
            }

            if(avFromDirection != null)
            {
                multiples[i].setStyle(avFromDirection.style);
                SetupGizmoWithCouple(multiples[i], avFromDirection);
            } else
            {
                SetupGizmoAsGhost(multiples[i]);
            }
        }
    }

    void SetupGizmoAsGhost(UiInputGizmoButton giz)
    {
        if(deactivateOnEmpty)
        {
            giz.hide();
        }
        else
        {
            giz.show ();
            giz.setGhost();
            giz.setStyle(ActionVerb.Style.white);
        }
    }

    /// <summary>
    /// A null verb gives an empty, non-interactable button. A disabled verb is marked disabled
    /// whatever its availability; otherwise interactivity follows Available.
    /// </summary>
    void SetupGizmoWithCouple(UiInputGizmoButton gizmo, ActionVerb aVerb) {
        gizmo.show();
        if (aVerb != null) {
            gizmo.setLabel(aVerb.Input.LabelLocalized);
        } else {
            gizmo.setLabel(string.Empty);
        }
        if (aVerb != null && aVerb.Disabled)
        {
            gizmo.setDisabled();
        }
        else
        {
            gizmo.setInteractivity(aVerb != null && aVerb.Available);
        }
    }

    public override string stringify()
    {
        string sup = base.stringify();
        if(ii_last != null)
        {
            sup += "[last.known injected interation]";
            sup += ii_last.stringify();
        }
        return sup;
    }
}
#endregion
