/*
 * Settings overlay that lists setting rows in a container and routes input to them. Each Appear
 * reruns Setup on every row, which reloads values from the config. Left-stick vertical input moves
 * between rows, and horizontal input changes the selected row. Rows write their config
 * immediately, so closing with changes opens a confirmation window: confirming closes, while
 * declining first resets each row to its opening value. While that window is open, CanInput
 * returns false and the stick handlers ignore input.
 */
using Cysharp.Threading.Tasks;
using FMODUnity;
using System.Threading;
using DalteLix.UIComponent;
using UnityEngine;

public class UISettingsMenu : UIOverlaySubscreen
{
    public UIComponentMultipart buttonsContainer;

    [Header("Settings")]
    [SerializeField] UiSettingElement[] settingElements;
    UiConfirmationWindow confirmPopup;

    #region components

    public override void Init()
    {
        base.Init();
        buttonsContainer.Init();

        buttonsContainer.SetMediator(this);
    }

    public override UniTask Appear(CancellationToken token)
    {
        buttonsContainer.AppearInstantly();
        foreach (var s in settingElements)
        {
            // Setup also re-subscribes each row to language changes; doClose calls OnClose on each
            // row, which unsubscribes it.
            s.Setup();
        }
        return base.Appear(token);
    }

    public override UniTask Disappear(CancellationToken token)
    {
        // Drops any pending confirmation so that CanInput stops blocking input.
        confirmPopup?.hide();
        confirmPopup = null;
        return base.Disappear(token);
    }


    #endregion

    #region selection

    public override void Select()
    {
        base.Select();
        buttonsContainer.Select();
    }

    public override void Deselect()
    {
        buttonsContainer.Deselect();
        base.Deselect();
    }

    public override bool CanInput()
    {
        if (confirmPopup != null)
        {
            return false;
        }
        return base.CanInput();
    }

    #endregion

    #region close inputs

    /// <summary>
    /// Always reports the close input as handled, even when it only opens the confirmation.
    /// </summary>
    protected override bool onInputClose()
    {
        if (HasUnsavedChanges())
        {
            OpenConfirm();
        }
        else
        {
            doClose();
        }
        return true;
    }

    void OpenConfirm()
    {
        confirmPopup = CommonUiMgr.instance.settingsConfirmWindow;
        string prompt = "psettings_apply".extractParsed();
        confirmPopup.SetPrompt(prompt);
        // Deselects the menu first; the popup callback does not select it again.
        Deselect();
        confirmPopup.OpenQuestion(delegate (bool valid)
        {
            if (valid)
            {
                doClose();
            }
            else
            {
                CloseWithoutSaving();
            }
            // Cleared after the choice so that CanInput allows input again.
            confirmPopup = null;
        });
    }

    public override bool processInputVertical(InputJoystickSide joy, int direction)
    {
        if (!CanInput())
        {
            return false;
        }

        if (joy == InputJoystickSide.LEFT)
        {
            // Direction 1 moves to the next row; any other value moves to the previous one.
            if (direction == 1)
            {
                buttonsContainer.MoveNext(1);
            }
            else
            {
                buttonsContainer.MovePrev(1);
            }

            return true;
        }

        return base.processInputVertical(joy, direction);
    }

    public override bool processInputHorizontal(InputJoystickSide joy, int direction)
    {
        if (!CanInput())
        {
            Debug.LogWarning("can't input");
            return false;
        }

        if (joy == InputJoystickSide.LEFT)
        {
            // Direction 1 sends +1 to the selected row; any other value sends -1.
            if (direction == 1)
            {
                SettingMoveLeftOrRight(1);
            }
            else
            {
                SettingMoveLeftOrRight(-1);
            }

            return true;
        }

        return base.processInputHorizontal(joy, direction);
    }

    /// <summary>
    /// Returns true at the first row whose current value differs from its opening value.
    /// </summary>
    bool HasUnsavedChanges()
    {
        foreach (var s in settingElements)
        {
            if (s.HasChanged())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only container children that are setting rows react; other children ignore horizontal input.
    /// </summary>
    void SettingMoveLeftOrRight(int dir)
    {
        var index = buttonsContainer.GetSelectedChildIndex();
        var child = buttonsContainer.GetChildAt(index);
        if (child is UiSettingElement s)
        {
            s.InputHorizontalPress(dir);
        }
    }
    #endregion

    protected override void doClose()
    {
        foreach (var s in settingElements)
        {
            s.OnClose();
        }
        base.doClose();
    }
    /// <summary>
    /// Resets first, so the configs hold the opening values again before the rows close.
    /// </summary>
    void CloseWithoutSaving()
    {
        foreach (var s in settingElements)
        {
            s.ResetSetting();
        }
        doClose();
    }
}
