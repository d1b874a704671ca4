/*
 * Shows a hold-to-skip prompt on top of the overlay. Pressing the skip input fades the prompt in
 * and marks it held. While it is held, updateVisible fills a timer each frame; after release the
 * timer drains, and the prompt's fill gauge follows it. When the timer reaches one second,
 * solveSkipped runs. ResetSkip runs before every opening and zeroes the timer, the prompt alpha,
 * the fill and the held flag.
 */
using System.Collections;
using UnityEngine;

public class OverlaySkippable : TiniesOverlay {
	bool skipPressed = false;
    float stayPressTimer = 0;
    /// <summary>
    /// Hold duration in seconds; the timer is clamped to the range 0 to this value.
    /// </summary>
    const float stayPressTime = 1f;

	[Header("skip")]
	public CanvasGroup
		skipInputGroup;
	public UIComponentControllerInput
		skipInput;
    public bool IsPressedSkip {
        get {
            return stayPressTimer >= stayPressTime;
        }
    }

    protected override float GetNoInputTime() {
        return stayPressTime;
    }

    protected virtual bool CanSkip() {
        return true;
    }

    protected override void reactBeforeOpening() {
        base.reactBeforeOpening();
        ResetSkip();
    }
    protected override void reactAfterOpening() {
        base.reactAfterOpening();
        if( skipInput != null )
            skipInput.AppearInstantly();
	}


    protected override void updateVisible() {
        base.updateVisible();
        // Once the timer is clamped to exactly stayPressTime, this test stops all further updates,
        // so solveSkipped fires once until ResetSkip runs.
        if( CanSkip() && stayPressTimer != stayPressTime ) {
            if ( skipPressed && stayPressTimer < stayPressTime ) {
                stayPressTimer += Time.deltaTime;
            }
            else if( !skipPressed && stayPressTimer > 0 ) {
                stayPressTimer -= Time.deltaTime;
            }
            stayPressTimer = Mathf.Clamp( stayPressTimer, 0, stayPressTime );
            if( skipInput != null )
                skipInput.UpdateProgressTowardFill( stayPressTimer / stayPressTime );
            if( stayPressTimer >= stayPressTime ) {
                solveSkipped();
            }
        }
    }

    protected virtual void solveSkipped() {
        if (isVerbose)
            Debug.LogWarning("skip.reached");

		skipInputGroup.alpha = 0;
	}

	protected void revealSkip() {
        // Only a fully hidden prompt starts a fade, so repeated presses do not stack coroutines.
        if (skipInputGroup.alpha <= 0) {
			if(verbose) Debug.Log("skip.input.reveal");
			StartCoroutine( execFadeInInputSkip() );
		}
	}

	IEnumerator execFadeInInputSkip() {
		// A tiny non-zero alpha makes revealSkip's alpha check fail while the fade runs.
		skipInputGroup.alpha = 0.001f;

		while(skipInputGroup.alpha < 1f) {
			// At 3 alpha per second, the fade from near 0 to 1 takes about a third of a second.
			skipInputGroup.alpha = Mathf.MoveTowards(skipInputGroup.alpha, 1f, Time.deltaTime * 3f);
			yield return null;
        }
    }


    protected override bool OnButtonPressed( InputButtons type ) {
		if(skipInput != null && skipInput.CanProcessButton( type ) ) 
        {
            if( isVerbose )
                Debug.LogWarning("skip.start");
            revealSkip(); 
            // A fresh press starts at 0.05 rather than 0. A press made while the timer is still
            // draining keeps its current progress.
            if(stayPressTimer <= 0) stayPressTimer = 0.05f;
            skipPressed = true;
            return true; 
        }

		return base.OnButtonPressed(type);
    }
    protected override bool OnButtonReleased( InputButtons type ) {
		if(skipInput != null && skipInput.CanProcessButton( type ) ) 
        {
            if (isVerbose)
                logw("skip.stop");
            skipPressed = false;
            return true; 
        }

		return base.OnButtonReleased(type);
    }

    protected void ResetSkip() {
        stayPressTimer = 0;
        // Assumes skipInputGroup is assigned, unlike skipInput, which is null-checked.
        skipInputGroup.alpha = 0;

        if(skipInput != null)
            skipInput.Fill = 0;
        skipPressed = false;
    }
}
