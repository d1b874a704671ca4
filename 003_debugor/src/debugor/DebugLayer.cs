using System.Collections.Generic;
using UnityEngine;

namespace debugor {
    public class DebugLayer : MonoBehaviour {
        protected const float BtnSizeW = 150f;
        private const float BtnSizeH = 30f;
        private const float SpaceH = 10f;

        protected List<DebugLayerModule> mods = new List<DebugLayerModule>();
        protected DebugGuiLog logs;
        protected Vector2 guiPosition;

        private bool _visible;
        public bool IsVisible => _visible;

        protected virtual void Awake() {
            create();
        }

        protected virtual void Start() {
            setup();
        }

        protected virtual void Update() {
            // Modules update even while the layer is hidden.
            for (var i = 0; i < mods.Count; i++) mods[i].update();

            updateTab();

            // Output feeds the logs only while visible, and only after optiInLog has created them.
            if (_visible && logs != null) solveOutput(logs);
        }

        protected virtual void OnGUI() {
            if (!_visible) return;

            // Layout restarts at the top left on each OnGUI pass; the draw helpers move it down.
            guiPosition = Vector2.zero;
            drawContent();

            logs?.drawGui();
        }

        protected virtual void create() {
        }

        protected virtual void setup() {
        }

        public virtual string getTabName() {
            return GetType().Name;
        }

        protected virtual string GetTabDescription() {
            return string.Empty;
        }

        public void queryVisibility(bool visible) {
            // Skips setVisibility when nothing changes, so reactVisible runs only when the layer
            // is really shown.
            if (_visible == visible) return;
            setVisibility(visible);
        }

        public virtual void setVisibility(bool focused) {
            _visible = focused;
            // Only showing has a hook; hiding runs none.
            if (focused) reactVisible();
        }

        protected virtual void reactVisible() {
        }

        public virtual void updateTab() {
        }

        protected DebugGuiLog optiInLog(float screenPercent = 0f, float width = 400f) {
            // Logs are created once. Later calls keep the first percent and width.
            if (logs == null) logs = new DebugGuiLog(screenPercent, width);
            return logs;
        }

        protected virtual DebugGuiLog solveOutput(DebugGuiLog gui) {
            return gui;
        }

        protected virtual void drawContent() {
            drawLabel(getTabName() + " : " + GetTabDescription(), 300f, 20f);
        }

        protected void drawLabel(string label, float width, float height) {
            GUI.Label(new Rect(guiPosition.x, guiPosition.y, width, height), label);
            guiPosition.y += height;
        }

        protected bool drawButton(string label, bool step = true) {
            var clicked = GUI.Button(new Rect(guiPosition.x, guiPosition.y, BtnSizeW, BtnSizeH), label);
            // With step false, the next control is drawn at the same height.
            if (step) guiPosition.y += BtnSizeH;
            return clicked;
        }

        protected void drawSpace() {
            guiPosition.y += SpaceH;
        }
    }
}
