using System.Collections.Generic;
using UnityEngine;

namespace debugor {
    public class DebugGuiLog {
        private List<GuiLogs> buffers = new List<GuiLogs>();

        public GuiLogs Statics { get; }

        private float screenPercent;
        private Vector2 size;

        public DebugGuiLog(float screenPercent, float width) {
            this.screenPercent = screenPercent;
            // The height is 600 until resize is called.
            size = new Vector2(width, 600f);
            // The statics buffer is always first, so it is drawn leftmost.
            Statics = addBuffer("statics");
        }

        public GuiLogs addBuffer(string name, int max = -1) {
            var buffer = new GuiLogs(name);
            buffer.setMaxLogs(max);
            buffers.Add(buffer);
            return buffer;
        }

        public DebugGuiLog resize(float width, float height) {
            size = new Vector2(width, height);
            return this;
        }

        public void drawGui() {
            // screenPercent is a percent of screen width: 25 on a 1920 wide screen starts at x
            // 480. Buffers then sit side by side, each size.x wide.
            var origin = new Vector2(Screen.width * screenPercent / 100f, 0f);
            foreach (var buffer in buffers) {
                buffer.drawGui(origin, size.x, size.y);
                origin.x += size.x;
            }
        }
    }
}
