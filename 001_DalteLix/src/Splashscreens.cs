/*
 * Overlay that runs its slides in array order. Opening reveals the screen and launches the first
 * slide. Each slide reports its launch and end here, and slideEnded launches the next slide or
 * closes the overlay after the last one. Input is accepted only while an active slide is running,
 * and releasing the skip verb's input asks that slide to skip.
 */
using System;
using System.Linq;
using DalteLix.Fader;
using DalteLix.Singleton;
using UnityEngine;

public class Splashscreens : TiniesOverlay
{
	[SerializeField] DataActionVerb input_skip;
	[SerializeField] private SplashSlide[] slides;
	[SerializeField, ReadOnly] SplashSlide slideActive;
    public override bool isVerbose => base.isVerbose || Terbosity.IsToggled(TerbositySection.menuing);
    public static bool SkipSplash => false;

    /* --- INPUTS */
    protected override bool OnButtonReleased(InputButtons type)
    {
	    // The release is consumed even when doSkip refuses, so a refused skip never reaches the
	    // base handler.
	    if (slideActive != null && input_skip != null && input_skip.Input.isInput(type))
	    {
		    log($"pressed.SKIP @{slideActive.name}", slideActive);
		    slideActive.doSkip();
		    return true;
	    }
	    
	    return base.OnButtonReleased(type);
    }
	

    /* --- OPEN / CLOSE  */
    protected override bool isInteractable()
    {
	    if (slideActive == null) return false;
	    if (!slideActive.isRunning) return false;
	    return base.isInteractable();
    }
    
    protected override void reactAfterOpening()
    {
	    base.reactAfterOpening();

	    SingletonMono<Fader>.instance.RevealScreen(true);
	    CircleFadeTransition.instance.forceVisible();
	    
	    log("Sscreen: launch first slide");
	    slides.First().launch(this);
    }

    protected override void reactBeforeClosing()
    {
	    base.reactBeforeClosing();
	    SingletonMono<Fader>.instance.CoverScreen(true);
    }
    
    /* --- SLIDE MGMT */
    public void slideLaunched(SplashSlide slide)
    {
	    slideActive = slide;
	    log($"slide.{slideActive.name}.launched", slideActive);
    }

    public void slideEnded(SplashSlide slide)
    {
	    slideActive = null;
	    log($"slide.ended: {slide}", slide);
	    // FindIndex returns -1 for a slide not in the array, so after the increment slide 0 is
	    // launched again.
	    var index = Array.FindIndex(slides, x => x == slide);
	    index++;
	    if (index < slides.Length)
		    slides[index].launch(this);
	    else
		    onDone();
    }

    private void onDone()
    {
	    logw("last slide ended");
	    close();
    }
}
