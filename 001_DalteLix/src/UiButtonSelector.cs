/*
 * List button that shows an iSelectorItem's icon and label and tracks whether it can still be
 * focused. feed fills it from the item's UI data and resets its flags, while focusGain and
 * focusLost switch between the focus icon and the default icon and set the animator's focused
 * bool. Setting consumed or selectable always ends with focusLost, and consuming also clears
 * selectable.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiButtonSelector : TinyObjectUi, UiButtonFocusable {
    public iSelectorItem data;
    public Animator buttonAnimator;

    [Header("refs")] public Image icon;
    public TextMeshProUGUI label;

    #region selection candydate
    [Tooltip("candidate to validation when focused")]
    private bool _selectable = true;
    [Tooltip("already used by context, won't be focusabled")]
    private bool _consumed;

    public bool consumed {
        get => _consumed;
        set {
            _consumed = value;
            // Clearing consumed leaves selectable as it was.
            if (_consumed) { selectable = false; }

            focusLost();
        }
    }

    public bool selectable {
        get => _selectable;
        set {
            _selectable = value;
            focusLost();
        }
    }
    #endregion

    public void feed(iSelectorItem item) {
        data = item;
        icon.sprite = item.getUiData().iconFocus;
        icon.SetNativeSize();
        // When the localized name is empty, the label falls back to the signature identity's sub.
        if (item.getUiData().DisplayNameLocalized.Length > 0) {
            label.text = item.getUiData().DisplayNameLocalized;
        } else {
            label.text = item.getSignature().Identity.sub;
        }

        consumed = false;
        selectable = item.getUiData().available;
        // The animator's available bool follows selectable only here; later changes to selectable
        // do not update it.
        buttonAnimator.SetBool("available", selectable);
        focusLost();
    }

    public void focusGain() {
        icon.sprite = data.getUiData().iconFocus;
        buttonAnimator.SetBool("focused", true);
    }
    public void focusLost() {
        icon.sprite = data.getUiData().getDefaultIcon();
        buttonAnimator.SetBool("focused", false);
    }

    /// <summary>
    /// Focus depends only on consumed, so a button that is unselectable but not consumed can still
    /// take focus.
    /// </summary>
    public bool isFocusable() { return !consumed; }

    private void logStuff() {
        Debug.Log(buttonAnimator, this);
        Debug.Log(buttonAnimator.runtimeAnimatorController, buttonAnimator.runtimeAnimatorController);
        Debug.Log(buttonAnimator.gameObject.activeSelf);
        Debug.Log(buttonAnimator.gameObject.activeInHierarchy);
        var safeness = 99;
        // Logs each ancestor's active state while walking up the parents, capped at 99 levels.
        for (Transform _ = transform; _ != null && safeness > 0; _ = _.parent, safeness--) {
            Debug.Log(_.gameObject.name +
                      " = " + _.gameObject.activeSelf + " & " + _.gameObject.activeInHierarchy, _);
        }
    }
}
