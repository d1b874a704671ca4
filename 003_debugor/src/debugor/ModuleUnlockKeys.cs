/*
 * Watches a list of keyboard combinations and toggles the layer's visibility when any of them is
 * satisfied. The constructor registers the default key alone, plus Left Shift with the numpad or
 * digit key when those are set. A combination holds when every key state holds: keys flagged frame
 * must go down this frame, while the others only need to be held. updateModule detects the rising
 * edge of the result, so each satisfied press toggles once instead of every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace debugor {
    public class ModuleUnlockKeys : DebugLayerModule {
        public class Keys {
            /// <summary>
            /// Setting digit or numpad to Key.None skips that Shift combination. defaultKey is
            /// always registered.
            /// </summary>
            public Key defaultKey, digit, numpad;

            public Keys() {
            }
        }


        private bool isCompat() {
            if (Keyboard.current == null) {
                Debug.LogWarning("platform not compat keyboard");
                return false;
            }

            return true;
        }

        private List<KeyboardCombinaison> combinaisons = new List<KeyboardCombinaison>();

        public ModuleUnlockKeys(DebugLayer layer, Keys combiKeys) : base(layer) {
            presetFKeys(combiKeys);
        }

        private void presetFKeys(Keys combinaison) {
            addKeys(new[] {
                new KeyboardKeyState() {
                    key = combinaison.defaultKey,
                    frame = true
                }
            });

            if (combinaison.numpad != Key.None) {
                addKeys(new[] {
                    new KeyboardKeyState() {
                        key = Key.LeftShift
                    },
                    new KeyboardKeyState() {
                        key = combinaison.numpad,
                        frame = true
                    }
                });
            }

            if (combinaison.digit != Key.None) {
                addKeys(new[] {
                    new KeyboardKeyState() {
                        key = Key.LeftShift
                    },
                    new KeyboardKeyState() {
                        key = combinaison.digit,
                        frame = true
                    }
                });
            }
        }

        public void addKeys(KeyboardKeyState[] combiKeys) {
            // Without a keyboard, nothing is registered, so the module never triggers.
            if (!isCompat()) return;

            var c = new KeyboardCombinaison {
                keys = combiKeys
            };
            combinaisons.Add(c);
        }

        private bool _trig;

        protected override void updateModule() {
            base.updateModule();

            var trigUnlock = false;
            // The loop does not stop at the first match, so every satisfied combination gets
            // logged.
            foreach (var c in combinaisons) {
                if (c.eval()) {
                    Debug.Log(layer.getTabName() + "> unlock keys combinaison " + c.stringify() + " = eval:true");
                    trigUnlock = true;
                }
            }

            // _trig holds the previous frame's result. Frame-flagged keys are true for only one
            // frame, so the result falls back next frame and re-arms the toggle.
            if (_trig != trigUnlock) {
                if (trigUnlock) {
                    _trig = true;
                    Debug.LogWarning(layer.getTabName() + "> @" + Time.frameCount + " UNLOCK BY KEYS : triggering : " +
                                     layer.getTabName());
                    layer.queryVisibility(!layer.IsVisible);
                }
                else {
                    _trig = false;
                }
            }
        }
    }

    public struct KeyboardCombinaison {
        public KeyboardKeyState[] keys;

        /// <summary>
        /// This is an AND over all keys, and an empty array yields true.
        /// </summary>
        public bool eval() {
            var ok = true;
            foreach (var s in keys) {
                if (!s.eval()) {
                    ok = false;
                }
            }

            return ok;
        }

        public string stringify() {
            var str = "comb:";
            foreach (var s in keys) {
                // Calls eval again, so the values shown reflect the current frame's input.
                str += s.key + "(" + s.eval() + "),";
            }

            return str;
        }
    }

    public struct KeyboardKeyState {
        public Key key;
        public bool frame;

        public bool eval() {
            // With no keyboard, every key state evaluates to false, so no combination can fire.
            if (Keyboard.current == null) return false;
            if (frame) return Keyboard.current[key].wasPressedThisFrame;
            return Keyboard.current[key].isPressed;
        }
    }
}
