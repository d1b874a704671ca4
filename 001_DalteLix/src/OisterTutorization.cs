/*
 * Shows tutorial hints while a player is inside the linked zone portals. On materialize, after an
 * optional delay, it activates itself, hooks OnCross on the active portals, refreshes the static
 * localizations and calls OnCross once with the current presence. OnCross stores presence, unlocks
 * the save the first time presence is true, shows either the keyboard or the gamepad layout and
 * sets each animator's "visible" bool. On dematerialize it unhooks the portals, and it registers
 * with the controller swapper in build and unregisters in onDestroy.
 */
using System.Collections;
using fwp.industries.facebook;
using fwp.save;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// donne dynamiquement des widget tuto aux joueurs en présence.
/// a eviter ailleurs
/// </summary>
public class OisterTutorization : OisterBase,  iTiniesSavable, iSaveSerializer, iSaveSignature, // save
	iTiniesFacebook, IFacebook, TiniesControllerSwapper.iControllerSwapper // tinies
{
	[SerializeField]
	private Transform layoutGamepad;
    [SerializeField]
    private Transform layoutKeyboard;

    [SerializeField]
    private bool doNotUseAnimator;
    [SerializeField]
    private Animator[] animators;

    [SerializeField, Tooltip("zopos qui activent et desactive ce tuto")]
    private ZonePortalInvert[] zopos;

    [SerializeField, ReadOnly] private bool presence;

    [SerializeField, ReadOnly] private bool forcedVisible;

    /// <summary>
    /// legacy data dialogue loclaisation et slashdata
    /// </summary>
    [SerializeField]
    private TiniesLocalizationStaticTuto[] staticLocalizationTuto;

    [SerializeField, ReadOnly]
    private OisterControllerInputHint[] gamepad_keys;
    [SerializeField, ReadOnly]
    private UiControllerReactorKeyboard[] keyboard_keys;

    [SerializeField]
    private float delayedActivation = 0f;
    private const string bool_visible = "visible";

    /// <summary>
    /// Example: with an empty zopos array this is false, so no portal is hooked and CallOn reports
    /// presence as false.
    /// </summary>
    private bool IsSetupForAnimations => !doNotUseAnimator && animators.Length > 0 && zopos.Length > 0;
    protected override void build()
    {
	    base.build();

	    TiniesControllerSwapper.subReact(this);
    } // build


    protected override void onDestroy()
    {
	    base.onDestroy();

	    TiniesControllerSwapper.subReact(this, false);
    } // onDestroy

    protected override void validateSource(bool force)
    {
	    base.validateSource(force);

	    // Each cache is only searched when it is null or forced, and the search includes inactive
	    // children, so an existing empty array is kept without force.
	    if (staticLocalizationTuto == null || force)
		    staticLocalizationTuto = GetComponentsInChildren<TiniesLocalizationStaticTuto>(true);

	    if (gamepad_keys == null || force)
		    gamepad_keys = GetComponentsInChildren<OisterControllerInputHint>(true);

        if (keyboard_keys == null || force)
            keyboard_keys = GetComponentsInChildren<UiControllerReactorKeyboard>(true);

        // Badly set up keyboard hints are only logged; they stay in the array and are still
        // swapped later.
        foreach(var k in keyboard_keys)
        {
            if (!k.IsProperlySetup)
                Debug.LogError($"{k} not setup properly", k);
        }

        // animators
        if (doNotUseAnimator)
            animators = new Animator[0];
		else
	        animators = GetComponentsInChildren<Animator>(true); // debug in editor
    }

    protected override void reactMaterialize()
    {
	    base.reactMaterialize();

	    // A delay of zero or less calls CallOn in the same frame; a positive delay defers it to
	    // execDelay.
	    if (delayedActivation > 0f)
		    StartCoroutine(execDelay(delayedActivation));
	    else
		    CallOn();
    } // reactMaterialize

    protected override void reactDematerialize()
    {
	    base.reactDematerialize();

	    CallOff();
    } // reactDematerialize

    private void CallOn()
    {
	    if (!gameObject.activeSelf)
		    gameObject.SetActive(true);

	    var anyPresence = false;
	    // Only active portals are hooked and counted; inactive ones add neither a listener nor
	    // presence.
	    if (IsSetupForAnimations) // gaming tuto
	    {
		    // animate on zone presence
		    foreach (var zopo in zopos)
		    {
			    if (zopo.gameObject.activeSelf)
			    {
				    // Removes any earlier hook before adding, so repeated materialization never
				    // adds OnCross twice while other listeners on the portal are kept.
				    zopo.onCross -= OnCross;
				    zopo.onCross += OnCross;

				    // One active portal that already holds someone is enough to start visible.
				    if (zopo.HasPresence)
					    anyPresence = true;
			    }
		    }
	    } // gaming tuto

	    // language translation on start up
	    foreach (var tuto in staticLocalizationTuto)
	    {
		    if (tuto == null)
			    continue;

		    tuto.onLocalization();
	    }

	    // Applies the current state right away instead of waiting for a crossing, so a player
	    // already inside unlocks the save here.
	    OnCross(null, null, anyPresence); // check immediatly
    } // CallOn

    private IEnumerator execDelay(float delay)
    {
	    // Counts scaled frame time, so at 60 fps a 0.5 delay lasts about 30 frames and stalls
	    // while the time scale is zero.
	    while (delay > 0)
	    {
		    delay -= Time.deltaTime;
		    yield return null;
	    }

	    CallOn();
    } // execDelay

    private void CallOff()
    {
	    if (IsSetupForAnimations)
	    {
		    foreach (var zopo in zopos)
		    {
			    if (zopo == null)
				    continue;
			    // Removing a handler that was never added leaves the event unchanged, so inactive
			    // portals can be unhooked too.
			    zopo.onCross -= OnCross;
		    }
	    }
    } // CallOff

    private void solveAnimators()
    {
	    foreach (var animator in animators)
	    {
		    if (animator == null)
			    continue;

		    // Example: presence false and forcedVisible true still gives visible true; visibility
		    // follows presence only once the forced flag is false.
		    animator.SetBool(bool_visible, presence || forcedVisible);
	    }

    } // solveAnimators

    // --- forced visibility ---
    public void solveAnimatorVisibility(bool visible)
    {
	    // Kept in a field so later OnCross calls keep honoring it through solveAnimators.
	    forcedVisible = visible;
	    solveAnimators();
    } // solveAnimatorVisibility
    // --- forced visibility ---



    // --- save ---
    private void OnCross(ZonePortal zone, iZoneCrosser crosser, bool cross)
    {
	    // Holds the flag of the latest call, whichever portal sent it.
	    presence = cross;

		// Writes the save only once, on the first presence while still locked.
		if (cross && !save.IsUnlock)
		{
			save.Set(true);
		}
		doSwapControllerIcons();
    }

    /// <summary>
    /// The as cast yields null if the blob is not a TaveUnlockable; createBlob supplies that type.
    /// </summary>
    public TaveUnlockable save => SaveBlob as TaveUnlockable;
    public override iTinyBlob createBlob() => new TaveUnlockable(this);
	// --- save ---


	// --- keys / icons *** ---
	public void doSwapControllerIcons()
	{
		if (layoutKeyboard != null)
		{
			// With both layouts assigned, exactly one is active: keyboard when keyboard-focused,
			// gamepad otherwise.
			layoutKeyboard.gameObject.SetActive(TiniesControllerSwapper.IsKeyboardFocused);
			foreach (var iskeyboard in keyboard_keys)
			{
				if (iskeyboard == null)
					continue;

				iskeyboard.doControlsSwap();
			}
		}

		if (layoutGamepad != null)
		{
			layoutGamepad.gameObject.SetActive(TiniesControllerSwapper.IsKeyboardFocused == false);
			foreach (var isauto in gamepad_keys)
			{
				if (isauto == null)
					continue;

				isauto.doSwapControllerIcons();
			}
		}
		// Ends every crossing and controller swap by reapplying the animator visibility.
		solveAnimators();
	}
	// --- keys / icons *** ---

	public override string stringify()
	{
		var s = base.stringify();
		
		s += stringifyFormatStatus(presence, "presence");
		s += stringifyFormatStatus(forcedVisible, "visible(forced)");

		return s;
	}
} // OisterTutorization
