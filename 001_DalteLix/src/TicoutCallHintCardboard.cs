/*
 * Opens a hint found by hintUid. If vcamFocus is set, it first frames a virtual camera on that
 * position. Completion waits for the hint's OpenValid callback, which also disables the framing
 * camera. An unknown uid logs an error and completes at once.
 */
using System;
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutCallHintCardboard : Ticout {
    [TooltipAttribute("what hint to use")]
    public string hintUid;
    [TooltipAttribute("where vcam will focus")]
    public Transform vcamFocus;
    /// <summary>
    /// Stored as a field so the close callback can reach the camera that SetFrame returned.
    /// </summary>
    Cinemachine.CinemachineVirtualCamera vcam;

    public override void Execute(Action onDone) {
        var hint = CommonUiMgr.instance.hints.getHint(hintUid);
        if (hint == null) {
            Debug.LogError("no hint with name : " + hintUid);
            onDone?.Invoke();
            return;
        }

        if (vcamFocus != null) {
            vcam = CameraResourcesLocator.instance.SetFrame(vcamFocus.position);
        }
        // The camera stays active while the hint is open and is turned off only when the hint
        // reports it is done.
        hint.OpenValid(() => {
            if (vcam != null) {
                vcam.enabled = false;
            }
            onDone?.Invoke();
            return;
        });
    }
}
