/*
 * Moves a scroll view's content from a selection index. updateScrollbar turns the index into a
 * normalized target, update eases the scrollbar toward it each frame and offsets the content by
 * that fraction of the overflow height, and forceAt snaps the scrollbar straight to the target.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OverlayScrollbarWrapper {
    [Serializable]
    public struct ScrollbarData {
        public ScrollRect scrollView;
        public RectTransform scrollViewMask;
        public Scrollbar scrollBar;
        public RectTransform scrollbarHandle;
    }

    private ScrollbarData data;
    private float target;

    public OverlayScrollbarWrapper(ScrollbarData data) {
        this.data = data;
    }

    public void forceAt(int cur, int max) {
        updateScrollbar(cur, max);
        data.scrollBar.value = target;
    }

    public void updateScrollbar(int cur, int max) {
        // Index 0 gives 0, index max or above gives 1, and anything else gives cur/(max-1); index
        // 2 of 5 gives 0.5, and the last index (4) already reaches 1.
        if (cur == 0) { target = 0; } else if (cur >= max) { target = 1; } else {
            target = 1f * cur / (1f * (max - 1));
        }

        Debug.Log(cur + " / " + max + " = " + target);
    }

    public void update(float dt) {
        var v = data.scrollBar.value;
        // At 2.5 units per second, a full sweep from 0 to 1 takes 0.4 s.
        v = Mathf.MoveTowards(v, target, dt * 2.5f);
        data.scrollBar.value = v;

        // scrool position shit
        var contentHeight = ExtRectTransform.getHeight(data.scrollView.content);
        var viewportHeight = ExtRectTransform.getHeight(data.scrollViewMask);
        // Content height minus viewport height; with content 800 and viewport 300, v = 0.5 puts y
        // at 250.
        var scrollableHeight = contentHeight - viewportHeight;

        Vector2 scrollPosition = data.scrollView.content.anchoredPosition;
        scrollPosition.y = v * scrollableHeight; // Adjust the scroll position based on the target value
        data.scrollView.content.anchoredPosition = scrollPosition;
    }
}
