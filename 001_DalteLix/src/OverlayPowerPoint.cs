/*
 * Turns each direct child of this transform into an animated slide. Only one slide is meant to be
 * revealed at a time: revealing a slide masks every other visible slide. Slides are matched by the
 * ending of their child's name and are driven through TppAnimated, which runs its coroutines on
 * this overlay. A static instance gives transitions access to the overlay once the screen is
 * created.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// exposes canvases as a stack of slides.
/// callable by the a transition, slides are revealed and masked one at a time
/// </summary>
public class OverlayPowerPoint : TiniesOverlay
{
    /// <summary>
    /// Assigned in screenCreated, so it stays null until the screen exists.
    /// </summary>
    public static OverlayPowerPoint instance;

    [SerializeField] private List<TppAnimated> slides;

    public override bool isAbsorb()
    {
        return false;
    }

    protected override void screenCreated()
    {
        base.screenCreated();
        instance = this;
    }

    [ContextMenu("regen slides")]
    void cmGenerateSlides()
    {
        generateSlides(true);
    }

    private void generateSlides(bool force = false)
    {
        if (slides == null) { slides = new List<TppAnimated>(); }
        if (force) { slides.Clear(); }
        // A list that is not empty is kept, so validate builds the slides only once; the context
        // menu forces a rebuild.
        if (slides.Count > 0) { return; }//already done

        foreach (Transform slidePivot in this.transform)
        {
            slides.Add(new TppAnimated(this, slidePivot));
        }
    }

    protected override void validate()
    {
        base.validate();
        generateSlides();
    }

    /// <summary>
    /// Counts visibility only; a slide counts as visible from the start of its reveal until its
    /// mask has finished.
    /// </summary>
    public bool isBusy()
    {
        foreach (var slide in slides)
        {
            if (slide.isVisible())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the last slide that matches and masks every other visible slide over a fixed 1 s,
    /// whatever reveal time is used.
    /// </summary>
    private TppAnimated getExclusive(PowerPointSlide slide)
    {
        TppAnimated target = null;
        for (int i = 0; i < slides.Count; i++)
        {
            if (slides[i].isSlide(slide)) {
                target = slides[i];
                continue;
            }

            if (slides[i].isVisible()) {
                slides[i].callMask(1f);
            }
        }
        return target;
    }

    private TppAnimated getSlide(PowerPointSlide slide)
    {
        for (int i = 0; i < slides.Count; i++)
        {
            if (!slides[i].isSlide(slide))
            { continue; }
            return slides[i];
        }
        return null;
    }

    public void callReveal(PowerPointSlide slide, float revealTime)
    {
        var targetSlide = getExclusive(slide);
        if (targetSlide == null)
        {
            logw("no slide of type : " + slide.ToString());
            return;
        }
        log(" LAYER " + slide.ToString() + " REVEAL ⏱?" + revealTime, this);
        targetSlide.callReveal(revealTime);
    }

    /// <summary>
    /// Every slide is asked to mask; slides that are not visible and not revealing are left
    /// unchanged.
    /// </summary>
    public void callMask(float maskingTime)
    {
        log(" MASK ALL ⏱?" + maskingTime, this);
        foreach (TppAnimated slide in slides)
        {
            slide.callMask(maskingTime);
        }
    }
}
