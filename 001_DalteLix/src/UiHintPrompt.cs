/*
 * A hint window that keeps its displayed controls in step with the active input device. It
 * subscribes to TiniesControllerSwapper in uiCreate and unsubscribes in onDestroy. On every swap
 * or open, it toggles the keyboard and gamepad layouts and asks each collected hint content and
 * gamepad reactor to swap. Opening also reapplies localization; both opening and closing play the
 * open/close sound.
 */
using FMODUnity;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class UiHintPrompt : InfoWindow, TiniesControllerSwapper.iControllerSwapper
{
    [Header("content")]
    public GameObject layoutKeyboard;
    public GameObject layoutGamepad;
    [SerializeField, ReadOnly] UIComponentHintContent[] inputs;
    [SerializeField, ReadOnly] UiControllerReactorGamepad[] inputsKeys;

    /// <summary>
    /// Locks the pile exactly while the prompt is visible.
    /// </summary>
    public bool isLockingPile() => isVisible();

    protected override void validate(bool force = false)
    {
        base.validate(force);
        // The single | evaluates both operands. The arrays, including inactive children, are
        // collected on first validation or whenever force is set.
        if (inputs == null|force)
        {
            inputs = GetComponentsInChildren<UIComponentHintContent>(true);
            inputsKeys = GetComponentsInChildren<UiControllerReactorGamepad>(true);
        }
    }

    protected override void uiCreate()
    {
        base.uiCreate();
        TiniesControllerSwapper.subReact(this);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        TiniesControllerSwapper.subReact(this,false);
    }

    public void feed(string description, Sprite icon)
    {
        Prompt.SetText(description);
        Content.sprite = icon;
    }

    protected override void reactOpen()
    {
        base.reactOpen();
        RefreshContent();
        FmodWrapper.sfx_open_close();
    }

    protected override void reactClose()
    {
        base.reactClose();
        FmodWrapper.sfx_open_close();
    }

    [ContextMenu("OpenTest")]
    void OpenTest()
    {
        OpenValid(null);
    }

    [ContextMenu("Force to refresh Content")]
    void RefreshContent()
    {
        applyLocalization();
        evalSwap();
    }

    public void doSwapControllerIcons()
    {
        evalSwap();
    }

    void evalSwap()
    {
        // Exactly one of the two layouts is active, driven by keyboard focus; a missing layout is
        // skipped.
        if (layoutGamepad != null) layoutGamepad.gameObject.SetActive(!TiniesControllerSwapper.IsKeyboardFocused);
        if (layoutKeyboard != null) layoutKeyboard.gameObject.SetActive(TiniesControllerSwapper.IsKeyboardFocused);

        foreach (var input in inputs)
        {
            // Entries that have become null since collection are skipped.
            if (input == null) continue;
            input.doSwapControllerIcons();
        }
        foreach (var input in inputsKeys)
        {
            if (input == null) continue;
            input.doControlsSwap();
        }
    }
}
