/*
 * In debug builds, copies touchscreen contacts into a four-slot array, storing each press position
 * by touch index and zeroing it on release. A zero position therefore means inactive, which
 * CountActives and Avg rely on. onTouch fires once for each new press. In other builds the
 * component disables itself in Awake, so Update never runs.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class SwitchTouchBridge : MonoBehaviour
{
    public static SwitchTouchBridge instance;

    public Action<SwitchTouchBridge> onTouch;

    public struct Touch {
        public int index;
        public Vector2 position;
        /// <summary>
        /// A touch pressed exactly at the screen origin reads as inactive.
        /// </summary>
        public bool IsActive => position.sqrMagnitude != 0;
    }
    public Touch[] touches;
    public int CountActives {
        get{
            int r=0;
            foreach(var t in touches)
            {
                if(t.IsActive) r++;
            }
            return r;
        }
    }

    public Vector2 Avg {
        get {
            int count=0;
            Vector2 avg=Vector2.zero;
            foreach(var t in touches)
            {
                if(t.IsActive)
                {
                    avg += t.position;
                    count++;
                }
            }
            // Only active touches count: touches at (100,200) and (300,400) average to (200,300).
            avg /= count;
            return avg;
        }
    }

    private void Awake() {
        instance = this;
        touches = new Touch[4];
        // The instance is set before this check, so it stays reachable even when disabled.
        if(!Debug.isDebugBuild)
        {
            Debug.LogWarning("[touch] OFF");
            enabled = false;
            return;
        }
        Debug.LogWarning("[touch] ON");
    }

    private void Update() {
        updateTouch();
    }

    void updateTouch() {
        var touchscreen = Touchscreen.current;
        if(touchscreen == null) return;
        var touches = touchscreen.touches;
        if(touches.Count <= 0) return;

        for(int i=0; i<touches.Count; i++)
        {
            var touch = touches[i];
            if(touch.press.wasPressedThisFrame)
            {
                this.touches[i].index = i;
                this.touches[i].position = touch.position.ReadValue();
                Debug.Log($"[touch] | press | #{i} @ {touch.position}");
                onTouch?.Invoke(this);
            }
            else if(touch.press.wasReleasedThisFrame)
            {
                this.touches[i].position = Vector2.zero;
                Debug.Log($"[touch] | release | #{i}");
            }
        }
    }
}
