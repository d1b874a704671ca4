using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#if TINY_PIXEL_PERFECT_CAMERAS
using UnityEngine.U2D;
#endif

public class OverlayVerticalSelector : TinyObjectUi {
    [Header("refs")] public GameObject refItem;

    [Header("refs scrolling")] public OverlayScrollbarWrapper.ScrollbarData scrollbarData;

    private OverlayScrollbarWrapper scrollbarWrapper;

    #region inits
    protected override void uiCreate() {
        base.uiCreate();
        scrollbarWrapper = new OverlayScrollbarWrapper(scrollbarData);
    }
    protected override void setupLate() {
        base.setupLate();
        optin_update();
    }
    #endregion

    #region main
    // feed the scroller/container with items
    // the item type is meant to be dynamically controlled
    // ...but it's a bitch to setup only by ui controllers
    // so it's gonna be a three steps operation
    //  = inject your data and cast it into ui_item (controller)
    //  = get the response from item (controller)
    public void feed(iSelectorItem[] items) {
        clear();

        foreach (var o in items) {
            var _go = Instantiate(refItem, scrollbarData.scrollView.content.transform);
            var _item = _go.GetComponent<UiButtonSelector>();
            // inject card into the ui
            selectorItems.Add(_item);
            _item.feed(o);
            ExtRectTransform.setHeight(_go.transform.GetComponent<RectTransform>(),
                ExtRectTransform.getHeight(_item.icon.rectTransform) +
                ExtRectTransform.getHeight(_item.label.rectTransform) + 50);
        }

        resetSelectionToFirstAvailable();
        Debug.Log("injected x" + items.Length + " items");
    }
    private void resetSelectionToFirstAvailable() {
        var goodIdx = getFirstSelectableIndex();
        if (goodIdx < 0) {
            Debug.LogWarning(getStamp() +
                             " reseting selection returned first selectable index < 0 ? fallback : selecting null");
            setSelected(null);
        } else {
            setSelected(selectorItems[goodIdx]);
        }
    }

    public void onButtonConsum(UiButtonSelector button) {
        button.consumed = true;
        resetSelectionToFirstAvailable();
    }

    public UiButtonSelector getActiveButton() { return selection; }
    public DataSignature getSelectionIdentity() {
        if (selection != null) {
            if (selection.consumed) { return null; }
            if (!selection.selectable) { return null; }
            return selection.data.getSignature();
        }

        return null;
    }

    #endregion

    #region selection
    private UiButtonSelector selection;

    private UiButtonSelector setSelected(UiButtonSelector btn) {
        if (selection != null) {
            selection.focusLost();
            selection = null;
        }

        selection = btn;
        if (selection != null) { selection.focusGain(); }

        updateScrollbar();

        return selection;
    }
    #endregion

    #region refreshing
    [ContextMenu("force update scrollbar")]
    private void updateScrollbar() {
        if (scrollbarData.scrollView.content.rect.height == 0) { return; }
        scrollbarWrapper.updateScrollbar(getActiveIndex(), selectorItems.Count);
    }

    protected override void optiUpdate() {
        base.optiUpdate();

        // prevent update when not visible (since it's using update method)
        if (!isVisible()) { return; }
        scrollbarWrapper.update(Time.deltaTime);
    }
    #endregion

    #region querrying
    private bool isLastOfList(UiButtonSelector btn) {
        if (scrollbarData.scrollView.content.transform.childCount <= 0) { return false; }
        var iLast = scrollbarData.scrollView.content.transform.childCount;
        return scrollbarData.scrollView.content.transform.GetChild(iLast - 1) == btn.transform;
    }

    private bool isFirstOfList(UiButtonSelector btn) {
        if (scrollbarData.scrollView.content.transform.childCount <= 0) { return false; }
        return scrollbarData.scrollView.content.transform.GetChild(0) == btn.transform;
    }
    #endregion

    #region move next/prev
    private int getFirstSelectableIndex() {
        for (int i = 0; i < selectorItems.Count; i++) {
            if (selectorItems[i].isFocusable()) { return i; }
        }

        return -1;
    }

    private int getActiveIndex() {
        for (int i = 0; i < selectorItems.Count; i++) {
            if (selectorItems[i] == selection) { return i; }
        }

        return -1;
    }

    private bool hasSomethingFocusable() {
        for (int i = 0; i < selectorItems.Count; i++) {
            if (selectorItems[i].isFocusable()) { return true; }
        }

        return false;
    }

    private UiButtonSelector getNextInDirection(int direction) {
        if (!hasSomethingFocusable()) { return null; }

        int idx = getActiveIndex();
        int limiter = 99;
        do {
            idx += direction;
            // loop reset
            if (idx >= selectorItems.Count) {
                idx = 0;
            } else if (idx < 0) {
                idx = selectorItems.Count - 1;
            }

            limiter--;
        } while (!selectorItems[idx].isFocusable() && limiter > 0);

        return selectorItems[idx];
    }

    // move the cursor up/down by <1>
    public UiButtonSelector moveSelection(int direction) {
        return setSelected(getNextInDirection(direction));
    }
    #endregion

    #region house
    private void clear() {
        foreach (var item in selectorItems) {
            if (item != null) { Destroy(item.gameObject); }
        }
        selectorItems.Clear();
    }
    private List<UiButtonSelector> selectorItems = new List<UiButtonSelector>();
    #endregion
}
