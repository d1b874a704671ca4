/*
 * A named, optional animation on a UI component: activating it plays forward, deactivating
 * rewinds, and Reset passes straight to the animator. UIComponent finds states by name through
 * this stateName.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;

namespace DalteLix.UIComponent {
    [Serializable]
    public class UIComponentState {
        [SerializeField]
        private string _stateName;

        [SerializeField, SerializeReference, SubclassSelector]
        private Anify.UniversalAnimator stateAnim;

        public string stateName => _stateName;

        public void Reset() {
            stateAnim?.Reset();
        }

        public void SetStateActive(bool value) {
            if(value) {
                stateAnim?.Play();
            } else {
                stateAnim?.Rewind();
            }
        }

        public UniTask SetStateActiveAsync(bool value) {
            if(value) {
                return stateAnim.PlayAsync();
            } else {
                return stateAnim.RewindAsync();
            }
        }
    }
}
