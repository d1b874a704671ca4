/*
 * Opens the PowerPoint overlay through TinyScreenWatcher. Once it is open, the step reveals slide
 * or masks all slides over alphaFadeDuration.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutSetSlideActive : Ticout
{
    public PowerPointSlide slide;
    [Tooltip("false = hide all slides")]
    public bool value;
    public float alphaFadeDuration = 1f;

    private fwp.screens.ScreenWatcher watcher;

    public override void Execute(System.Action onDone)
    {
        // The step completes only when callOverlay invokes its last callback. onPwpOpen reads
        // watcher, which is stored from the return value of this call.
        watcher = TinyScreenWatcher.callOverlay(TiniesOverlays.powerPoint, null, onPwpOpen, () => { onDone?.Invoke(); });
    }

    private void onPwpOpen()
    {
        OverlayPowerPoint overlay = watcher.screen as OverlayPowerPoint;
        if (value)
        {
            overlay.callReveal(slide, alphaFadeDuration);
        }
        else
        {
            overlay.callMask(alphaFadeDuration);
        }
    }
}
