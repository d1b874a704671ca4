/*
 * One slide of the PowerPoint overlay: a child transform with the animation controller found under
 * it. A reveal plays the clip forward and a mask rewinds it, and both run as coroutines on the
 * owning overlay. Starting either one cancels the opposite coroutine, and a second request of the
 * same kind is ignored while one is running. The visible flag becomes true when a reveal starts
 * and false only when a mask finishes.
 */
using System;
using System.Collections;
using DalteLix.Animotion;
using UnityEngine;

[Serializable]
public class TppAnimated
{
    private bool _visible;
    public Transform pivot;
    public OverlayPowerPoint pwp;
    public ClipAnimotionController controller;

    private Coroutine _fading_transparent;
    private Coroutine _fading_opaque;

    public TppAnimated(OverlayPowerPoint pwp, Transform slidePivot)
    {
        this.pwp = pwp;
        this.pivot = slidePivot;
        this.controller = pivot.GetComponentInChildren<ClipAnimotionController>();
    }

    public bool isSlide(PowerPointSlide slide)
    {
        if (pivot == null) { return false; }
        // Example: a child named "slide_Intro" matches a slide value whose ToString is "Intro".
        return pivot.name.EndsWith(slide.ToString());
    }

    /// <summary>
    /// True while either coroutine runs or while the slide is visible.
    /// </summary>
    public bool isBusy()
    {
        if (_fading_opaque != null || _fading_transparent != null)
        {
            return true;
        }
        return isVisible();
    }

    public bool isVisible()
    {
        return _visible;
    }

    public bool isAnimating()
    {
        return controller.IsPlaying();
    }

    public void callMask(float maskTime)
    {
        // Cancelling a reveal leaves the visible flag true, and that lets the mask below start.
        if (_fading_opaque != null)
        { 
            pwp.StopCoroutine(_fading_opaque);
            _fading_opaque = null;
        }
        if (isVisible() && _fading_transparent == null)
        {
            this._fading_transparent = pwp.StartCoroutine(mask(maskTime));
        }
    }

    IEnumerator mask(float maskTime)
    {
        controller.duration = maskTime;
        Debug.Log(pivot.name + ":REWIND");
        controller.Rewind();
        while (controller.IsPlaying())
        {
            yield return null;
        }

        _visible = false;
        _fading_transparent = null;
    }

    public void callReveal(float revealTime)
    {
        // Cancelling a mask clears the visible flag, because a mask only clears it when it
        // finishes; without this the reveal below would not start.
        if (_fading_transparent != null) { 
            pwp.StopCoroutine(_fading_transparent);
            _fading_transparent = null;
            _visible = false;
        }
        if (!isVisible() && _fading_opaque == null)
        {
            this._fading_opaque = pwp.StartCoroutine(reveal(revealTime));
        }
    }

    IEnumerator reveal(float revealTime=1f)
    {
        controller.duration = revealTime;
        _visible = true;
        Debug.Log(pivot.name + ":REVEAL");
        controller.Play();
        while (controller.IsPlaying())
        {
            yield return null;
        }
        _fading_opaque = null;
    }

}
