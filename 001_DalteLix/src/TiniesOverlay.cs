/*
 * Base overlay that reapplies static localisation before every opening and maps released buttons
 * to valid and close actions. By default, valid does nothing and falls through, while close shuts
 * the overlay. Static helpers open overlays by enum name through ScreenOverlay, cast the loaded
 * screen for callbacks, and look up active overlays in ScreensManager.
 */
using System;
using fwp.screens;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TiniesOverlay : TiniesScreenInteractive {
	[Header("generic interactors")]
	public UIComponentControllerInputBar 
		input_bar;
	public UIComponentControllerInput 
		input_close;
	public UIComponentControllerInput 
		input_valid;


    public override bool isVerbose => base.isVerbose || Terbosity.IsToggled( TerbositySection.menuing );



    protected override void screenCreated() {
		base.screenCreated();
	}
    protected override void reactBeforeOpening() {
        base.reactBeforeOpening();
		triggerLoca();
    }

	void triggerLoca() {
		// Passing true includes inactive children, so hidden texts are localised too.
		foreach (TiniesLocalizationStatic localization in transform.GetComponentsInChildren<TiniesLocalizationStatic>(true)) {
			localization.onLocalization();
		}
    }

    protected override bool OnButtonReleased(InputButtons type) {
        // Valid is tested first. If pressedValid returns false, the same button is still tested
        // against close and then passed to the base.
        if (UIComponentControllerInputBar.IsButton(type, input_valid)) {
			log( "pressed.VALID?" );
            if (pressedValid()) {
				log( "pressed.VALID!" );
				return true;
            }
        }
        if (UIComponentControllerInputBar.IsButton(type, input_close)) {
			log( "pressed.CLOSE?" );
			if (pressedClose()) {
				log( "pressed.CLOSE!" );
				return true;
            }
        }

        return base.OnButtonReleased(type);
    }

	protected virtual bool pressedValid() {
		return false;
    }

    protected virtual bool pressedClose() {
		close();
		return true;
    }

    public static void openOverlay<T>(TiniesOverlays menu, Action<T> onLoaded = null) where T : TiniesOverlay {
        ScreenOverlay.openOverlay(menu.ToString(), screen => {
            // The callback receives null when the loaded screen is not a T.
            T tiniesOverlay = screen as T;
            onLoaded?.Invoke(tiniesOverlay);
        }); 
    }

	public static ScreenWrapper openWrap(TiniesOverlays menu, Action<TiniesOverlay> onOpened) {
        return ScreenOverlay.openOverlayWrap( menu.ToString(), screen => {
            onOpened?.Invoke(screen as TiniesOverlay );
        });
    }

    public static void openOverlay(TiniesOverlays menu, Action<TiniesOverlay> onLoaded = null) {
        ScreenOverlay.openOverlay(menu.ToString(), scene => {
            onLoaded?.Invoke(scene as TiniesOverlay);
        } );
    }

	/// <summary>
	/// Loads the overlay only when it is not already active; the load result is discarded.
	/// </summary>
	public static void checkPresence( TiniesOverlays o ) {
		if(getActiveOverlay(o) != null)
			return;

		_ = ScreensManager.load( ScreenOverlay.filterName(o.ToString()) );
	}

    public static bool IsOverlayOpened( TiniesOverlays tar ) {
        return getActiveOverlay(tar) != null;
    }

    //get
    public static TiniesOverlay getActiveOverlay(TiniesOverlays tar) {
        return ScreensManager.getScreen<ScreenAnimated>( tar.ToString() ) as TiniesOverlay;
    }

    public static T get<T>() where T : ScreenObject {
        // An empty name is passed, so the lookup relies on the type alone.
        return ScreensManager.getScreen<T>("");
    }

}
