/*
 * Holds one controller platform's icon table as arrays of DataControllerInput, one array per input
 * category, each indexed by its enum value. Lookups turn a button, an ActionVerb or an
 * InteractableInputSelector into a Sprite for a given style. Selector lookups first pass through
 * get, which checks the selector, and then through extract, which chooses the array; subclasses
 * may override extract.
 */
using fwp.hardware;
using UnityEngine;
using UnityEngine.InputSystem;


public abstract class DataControllerBlueprint : TiniesScriptable
{
	[SerializeField]
	TiniesControllerSwapper.Platform platform;
	[SerializeField]
	DataControllerInput[] bpad;
	[SerializeField]
	DataControllerInput[] sticks;
	[SerializeField]
	DataControllerInput[] dpad;
	[SerializeField]
	DataControllerInput[] triggers;

	[Tooltip("quand l'inté est NOK")]
	public Sprite missingIcon;


	public TiniesControllerSwapper.Platform Platform => platform;


	/// <summary>
	/// Decided by runtime type, not by platform, so DataControllerIcons and its subclasses such as
	/// DataControllerIconsGamepad count as gamepads.
	/// </summary>
	public bool IsGamepad { get => this is DataControllerIcons; }
	public bool IsKeyboard { get => this is DataControllerIconsKeyboard; }
	public bool IsSwitchPro {
		get {
			if(platform != TiniesControllerSwapper.Platform.nin_switch)
				return false;
			return true;
		}
	}

	//----
	public Sprite getIconByButton(InputButtons button, ActionVerb.Style style)
	{
		var dcp = get(button);
		if(dcp == null)
			return null;

		var ico = dcp.GetIconByStyle(style);
		// A style with no entry falls back to missingIcon, so a placeholder is shown instead of
		// nothing; a null from get still returns null.
		if(ico == null)
		{
			UnityEngine.Debug.LogWarning(button + " not mapped ?");
			ico = missingIcon;
		}
		return ico;
	}

	public Sprite getIconByVerb(ActionVerb av)
	{
		if(av == null)
			return null;

		if(av.verb == null)
			return null;

		// Checked first so that a selector resolving to no input returns null here; get has
		// already logged the cause.
		if(get(av.Input) == null)
			return null;

		return getIconByMapping(av.Input, av.style);
	}

	public Sprite getIconByMapping(
		InteractableInputSelector selector
		,ActionVerb.Style style
	)	{
		if(selector == null)
		{
			UnityEngine.Debug.LogWarning("no selector ?");
			return null;
		}


		return get(selector).GetIconByStyle(style);
	}

	//--------
	public DataControllerInput get(InteractableInputSelector couple) {
		if(couple == null) {
			Debug.LogError("null couple given", this);
			return null;
		}
		// A selector with no input assigned is refused before extract, which would otherwise match
		// no category.
		if(!couple.HasAnyInput) {
			Debug.LogError(couple + " | has no input assigned ?", this);
			return null;
		}

		var chosen = extract(couple);
		if(chosen == null)
			Debug.LogError("(impossible) no input returned for couple : " + couple);

		return chosen;
	}

	protected virtual DataControllerInput extract(InteractableInputSelector couple) {
		DataControllerInput dcp = null;

		// The categories are tested in this order and the first match wins; a selector that
		// matches none yields null, which get reports.
		if(couple.IsBPAD)
			dcp = get(couple.Bpad);
		else if(couple.IsDPAD)
			dcp = get(couple.Dpad);
		else if(couple.IsTRIGGER)
			dcp = get(couple.Trigger);
		else if(couple.IsJOYSTICK)
			dcp = get(couple.Stick);

		return dcp;
	}


	public DataControllerInput get(InputJoystickSide side)
	{
		// Only the stick array is guarded against being empty; the accessors below index their
		// arrays directly.
		if(sticks.Length == 0)
		{
			Debug.LogError("controller."+ name +" : wrong array to query : stick.side="+side, this);

			return null;
		}

		return sticks[(int)side];

	}

	public DataControllerInput get(InputTriggers trig) {
		return triggers[(int)trig];
	}

	public DataControllerInput get(InputDPad dpad) {
		return this.dpad[(int)dpad];
	}

	public DataControllerInput get(InputButtons bpad) {
		return this.bpad[(int)bpad];
	}
}
