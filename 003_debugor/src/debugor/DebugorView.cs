using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace debugor {
    /// <summary>
    /// Shows the debug layers below it as tabs, one at a time. The tabs are gathered once lockBoot
    /// has ended.
    /// </summary>
    public class DebugorView : MonoBehaviour {
        private List<DebugLayer> tabs = new List<DebugLayer>();
        private int tabIndex;

        private bool _visible;
        public bool visible => _visible;

        protected virtual void Start() {
            StartCoroutine(execBoot());
        }

        private IEnumerator execBoot() {
            yield return lockBoot();
            boot();
        }

        protected virtual IEnumerator lockBoot() {
            yield return null;
        }

        protected virtual void boot() {
            tabs.Clear();
            tabs.AddRange(GetComponentsInChildren<DebugLayer>(true));
            tabIndex = 0;
        }

        public T GetTab<T>() where T : DebugLayer {
            foreach (var tab in tabs) {
                if (tab is T found) return found;
            }
            return null;
        }

        public void toggle() {
            _visible = !_visible;
            showTab();
        }

        public void nextTab() {
            if (tabs.Count == 0) return;
            tabIndex = (tabIndex + 1) % tabs.Count;
            showTab();
        }

        public void previousTab() {
            if (tabs.Count == 0) return;
            tabIndex = (tabIndex + tabs.Count - 1) % tabs.Count;
            showTab();
        }

        /// <summary>
        /// Only the current tab is visible, and only while the view is.
        /// </summary>
        private void showTab() {
            for (var i = 0; i < tabs.Count; i++) {
                if (tabs[i] != null) tabs[i].queryVisibility(_visible && i == tabIndex);
            }
        }
    }
}
