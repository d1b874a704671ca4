/*
 * Base class for tabbed decorator pages. A top bar holds the tab subscreens, and this class
 * forwards button releases and stick input to the active tab first, falling back to base handling
 * when the tab declines. A browse sound plays when a tab consumes stick input. Shoulder bumpers
 * switch tabs, and their icons show only while the top bar allows swapping.
 */
using DalteLix.UIComponent;
using UnityEngine;

/***
 * Overlay page to let the player choose a construction
 */
public class UiDecoratorMenuTabs : UIOverlaySubscreen
{
    public UiControllerReactorGamepad bumpLeft;
    public UiControllerReactorGamepad bumpRight;
    [Header("UI components")]
    public UIComponentTopBarTabs topBar;
    public OverlayDecorator ODecorator => Overlay as OverlayDecorator;
    protected override bool isVerbose() => base.isVerbose() || Terbosity.Construction;
    public UIOverlaySubscreen ActiveTab => topBar.CurrentTab;

    #region Init
    public override void Init()
    {
        base.Init();
        topBar.Init();
    }
    // Init enfant et self avec mediator
    public override void SetMediator(IUIComponentMediator mediator)
    {
        base.SetMediator(mediator);
        // The top bar reports to this page, not to the outer mediator.
        topBar.SetMediator(this);
    }
    public override void AppearInstantly()
    {
        base.AppearInstantly();

        // Refreshes bumper icon visibility each time the page appears.
        doSwapControllerIcons();
    }
    public override void Select()
    {
        base.Select();
        topBar.AppearInstantly();
        topBar.Select();

    }
    public override void Deselect()
    {
        base.Deselect();
        topBar.Deselect();
    }

    public override void doSwapControllerIcons()
    {
        base.doSwapControllerIcons();
        bool inputable = topBar.CanSwapTabs;
        if (bumpLeft != null)
        {
            bumpLeft.setVisibility(inputable);
        }
        if (bumpRight != null)
        {
            bumpRight.setVisibility(inputable);
        }
    }
    #endregion

    #region inputs
    public override void processTriggerBump(bool left, bool right)
    {
        base.processTriggerBump(left, right);
        // Left wins when both are pressed. A side whose reactor is unassigned does nothing.
        if (left && bumpLeft != null)
        {
            topBar.MovePrevious();
        }
        else if (right && bumpRight != null)
        {
            topBar.MoveNext();
        }
    }
    protected override bool processButtonReleased(InputButtons button)
    {
        // Releases go to topBar.CurrentTab, the same tab exposed as ActiveTab; only a release the
        // tab declines reaches base.
        if (topBar.CurrentTab != null)
        {
            if (topBar.CurrentTab.processButtonRelease(button))
            {
                return true;
            }
        }
        return base.processButtonReleased(button);
    }

    public override bool processInputHorizontal(InputJoystickSide joy, int direction)
    {
        if (ActiveTab != null)
        {
            // The browse sound plays only when the tab reports that it handled the move.
            if (ActiveTab.processInputHorizontal(joy, direction))
            {
                snd_playBrowse();
                return true;
            }
        }
        return base.processInputHorizontal(joy, direction);
    }
    public override bool processInputVertical(InputJoystickSide joy, int direction)
    {
        if (ActiveTab != null)
        {
            if (ActiveTab.processInputVertical(joy, direction))
            {
                snd_playBrowse();
                return true;
            }
        }
        return base.processInputVertical(joy, direction);
    }

    private void snd_playBrowse()
    {
        FmodWrapper.Wrapper.playGlobalEmitter("construction_browse");
    }
    #endregion
}
