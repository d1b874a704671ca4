/*
 * Turns a selectable overlay toggle found in the scene on or off. Only mapIncarnation is
 * supported, resolved by finding any SelectableIncarnation. Any other value throws
 * NotImplementedException before onDone runs. With disable true, it calls SetActive(false).
 */
using System;
using DalteLix.Tico;
using DalteLix.Singleton;
using UnityEngine;

[Serializable]
public class TicoutSelectableOverlayDisabler : Ticout {
    public TiniesOverlays targetToggler;
    public bool disable = true;
    public override void Execute(Action onDone) {
        SelectableToggleOverlay targetOverlayToggle = null;
        if ( targetToggler == TiniesOverlays.mapIncarnation ) {
            targetOverlayToggle = UnityEngine.Object.FindAnyObjectByType<SelectableIncarnation>();
        }
        else {
            throw new NotImplementedException("not implem : " + targetToggler);
        }
        targetOverlayToggle.SetActive(!disable);
        onDone?.Invoke();
    }
}
