/*
 * Obsolete fading cover published through a static instance on creation and hidden at startup.
 * Showing it plays the fade clip; hiding rewinds it. State queries read transparency: revealed at
 * 0 or below, covered at 1 or above. It is visible only when the base is visible and transparency
 * is above 0, and the covering and revealing checks also require the clip to be playing.
 */
using System;
using DalteLix.Animotion;
using UnityEngine;

/// <summary>
/// PRE:    fading cover at scene start
/// D:      2022.10 - deprecated since Fader.instance exists
/// </summary>
[Obsolete("use :  DalteLix.Fader")]
public class UiCoverOpaque : TinyObjectUi {
	public static UiCoverOpaque
		instance;

	public ClipAnimotionController
		animoFading;

	protected override bool hideOnStartup() {
		return true;
    }

	public static bool isAvailable() {
		if(instance == null)
			return false;

		// An inactive instance counts as unavailable.
		if(!instance.gameObject.activeInHierarchy)
			return false;

		return true;
	}

	protected override void uiCreate() {
		// The static instance is set before base creation, so it is available during uiCreate.
		instance = this;
		base.uiCreate();
    }

	protected override void applyVisiblity(bool visible) {
        base.applyVisiblity(visible);

        if(visible) {
			animoFading.Play();
        } else {
			animoFading.Rewind();
        }
    }

    public override bool isVisible() {
        if(!base.isVisible())
            return false;

        return getTransparency() > 0f;
    }

    public bool isRevealed() {
        return getTransparency() <= 0;
    }
    public bool isCovered() {
        return getTransparency() >= 1f;
    }
    public bool isCovering() {
        if(isRevealed())
			return false;

		return animoFading.IsPlaying();
    }
    public bool isRevealing() {
        if(isCovering())
			return false;

		return animoFading.IsPlaying();
    }
}
