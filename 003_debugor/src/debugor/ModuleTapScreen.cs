/*
 * Counts left mouse releases that land inside a rectangle given as fractions of the screen. When
 * the count reaches the required number, it asks the layer to become visible. Each hit inside the
 * zone restarts a one-second window. If that window runs out first, the count resets to zero.
 * tapThisFrame and tapScreenPosition are virtual, so another input source can feed the same
 * counting logic.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace debugor {
    public class ModuleTapScreen : DebugLayerModule {
        private int cnt;
        private float timer = 0f;
        private const float timeoutTime = 1f;
        private const int default_max_taps = 5;
        /// <summary>
        /// Holds normalized 0 to 1 coordinates. z stays zero because the bounds are built from
        /// Vector2 corners.
        /// </summary>
        private Bounds zone;
        
        public ModuleTapScreen(DebugLayer layer, Vector2 bottomLeft, Vector2 topRight, int tapCount = default_max_taps) : base(layer) {
            zone = new Bounds();
            zone.SetMinMax(bottomLeft, topRight);
            
            overrideTapCount(tapCount);
        }

        private int maxClick = default_max_taps; 
        public void overrideTapCount(int maxClick) {
            this.maxClick = maxClick;
        }

        protected override void updateModule() {
            base.updateModule();
            
            if (tapThisFrame()) {
                var pos = tapScreenPosition();
                // Converts pixels to screen fractions; for example, x = 960 on a 1920-wide screen
                // gives 0.5.
                pos.x /= (1f * Screen.width);
                pos.y /= (1f * Screen.height);
                
                // The comparisons are strict, so a tap exactly on an edge of the zone is not
                // counted.
                if (pos.x > zone.min.x && pos.x < zone.max.x && pos.y > zone.min.y && pos.y < zone.max.y) {
                    cnt++;
                    timer = timeoutTime;
                    if (cnt >= maxClick) {
                        Debug.Log(GetType() + " +tap +toggle");
                        layer.queryVisibility(true);
                        // Resetting here makes the next sequence start again from zero.
                        cnt = 0;
                    }
                    else {
                        Debug.Log(GetType() + " +tap " + cnt + "/" + maxClick);
                    }
                }
            }
            
            // The timer only runs while taps are pending, and taps outside the zone do not refresh
            // it.
            if (cnt > 0 && timer > 0) {
                timer -= Time.deltaTime;
                if (timer <= 0) {
                    cnt = 0;
                    Debug.Log("DebugTap :: timeout reset count");
                }
            }
        }

        public virtual bool tapThisFrame() {
            return Mouse.current.leftButton.wasReleasedThisFrame;
        }

        public virtual Vector2 tapScreenPosition() {
            return Mouse.current.position.ReadValue();
        }
        
        public void drawGizmos()
        {
            Debug.Log(zone);
            // Scales the corners back to pixels and draws a yellow diagonal between them for three
            // seconds.
            var min = (Vector2) zone.min;
            min.x *= Screen.width;
            min.y *= Screen.height;
            var max = (Vector2) zone.max;
            max.x *= Screen.width;
            max.y *= Screen.height;

            Debug.DrawLine(min, max, Color.yellow, 3f);
        }
    }
}
