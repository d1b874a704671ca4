/*
 * Keeps a named list of text lines and draws them in an immediate-mode GUI scroll view under a
 * header showing the name and line count. append adds a line, then trims the oldest lines when a
 * cap is set. getOutput joins a copy of the buffer; in inverted mode that copy holds only the
 * newest 20 lines, newest first. drawGui calls getOutput, so the text is rebuilt on every GUI
 * pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace debugor {
    public class GuiLogs {
        private string new_line => Environment.NewLine;

        private string _name;

        public int count => lines.Count;
        
        /// <summary>
        /// -1 means no cap, and checkBufferSize skips trimming while the value is negative.
        /// </summary>
        private int maxSize = -1;

        private List<string> lines = new List<string>();
        public Vector2 scroll = new Vector2();

        private float lineH = 20f;

        public GuiLogs(string name) {
            _name = name;
        }

        public void forceScrollBottom() {
            // Pins the view to the bottom only when the buffer is over 80% of the cap. For
            // example, with maxSize 100 it needs more than 80 lines. With no cap the threshold is
            // -0.8, so the condition is always true.
            if (lines.Count > maxSize - maxSize * 0.2f) {
                scroll.y = 9999999f;
            }
        }

        private bool _inverted;
        public void invertBuffer() {
            _inverted = !_inverted;
        }

        public void setMaxLogs(int max) {
            maxSize = max;
        }

        public void clear() {
            lines.Clear();
        }

        public void append(string output) {
            lines.Add(output);
            
            checkBufferSize();
        }

        public void appendNewLine() {
            append(string.Empty);
        }

        private void checkBufferSize() {
            if (maxSize > -1) {
                // Caps removals at maxSize + 100 per call. If the cap drops from 500 to 10 with
                // 500 lines, 490 removals are needed but only 110 happen, so trimming finishes
                // over later appends.
                int loop = maxSize + 100;
                while (lines.Count > maxSize) {
                    if (loop-- <= 0) break;
                    
                    lines.RemoveAt(0);
                }
            }
        }

        public string getOutput() {

            var buffer = copyBuffer();
            string txt = string.Empty;
            // Every line, the first included, is preceded by a newline. An empty buffer gives an
            // empty string.
            foreach (string s in buffer)
                txt += new_line + s;
            
            return txt;
        }

        
        private List<string> copyBuffer() {
            var output = new List<string>();
            if (_inverted) {
                // With 50 lines, this takes indices 49 down to 30.
                var start = Mathf.Max(0, lines.Count - 20);
                for (var i = lines.Count - 1; i >= start; i--)
                    output.Add(lines[i]);
            } else {
                foreach (var t in lines) output.Add(t);
            }
            return output;
        }

        public void drawGui(Vector2 origin, float width, float contextHeight) {
            var lr = new Rect(origin.x, origin.y, width, lineH);
            GUI.Label(lr, _name + " x" + lines.Count);

            var r = new Rect();
            r.position = origin;
            r.y += lineH;
            // The content rect is 90% of the view width and five times its height, so the scroll
            // range does not grow with the number of lines.
            r.size = new Vector2(width, contextHeight * 0.9f);
            var childRect = r;
            childRect.width = r.width * 0.9f;
            childRect.height = r.height * 5f;
            scroll = GUI.BeginScrollView(r, scroll, childRect, false, true);
            
            GUI.Label(new Rect(r.x, r.y,  childRect.width, childRect.height), getOutput());
            GUI.EndScrollView();

        }
    }
}
