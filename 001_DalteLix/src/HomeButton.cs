/*
 * Home-menu button. It hides itself at build when its Availability flags rule it out for the
 * current build context (festival, console, debug). Its focus state lives in an Animator bool
 * named "focused".
 */
using System;
using DalteLix.Chronos;
using DalteLix.Newton;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;


public class HomeButton : TiniesAtom {

	[Serializable]
	public struct Availability {
		public bool notUsed;
		public bool onDebug;
		public bool notDebug;
		public bool onConsole;
		public bool notConsole;
		public bool onFestival;
		public bool notFestival;
	}

	public TiniesLocalizationStatic loca;

	[SerializeField] Availability availability;

	public Animator button;

	protected override bool isVerbose() { return base.isVerbose() || Terbosity.Menuing; }

	public bool IsAvailable {
		get {
			// An inactive GameObject is always unavailable, whatever the flags say.
			if (!this.gameObject.activeSelf) {
				Debug.LogWarning(name + ":disabled > element not active");
				return false;
			}
			// The checks run festival, then console, then debug, and the first flag set decides.
			// On a festival console build with onFestival set, the button shows even if notConsole
			// is set.
			if (TiniesStatics.IsFestival) {
				if (availability.notFestival) { return false; }
				else if (availability.onFestival) { return true; }
			}
			if (TiniesStatics.IsConsole) {
				if (availability.notConsole) { return false; }
				else if (availability.onConsole) { return true; }
			}
			if (TiniesStatics.IsDebug) {
				if (availability.notDebug) { return false; }
				else if (availability.onDebug) { return true; }
			}

			// notUsed applies only when no earlier context flag returned.
			if (availability.notUsed) { return false; }

			return true;
		}
	}

	public bool Focused {
		get {
			return button.GetBool("focused");
		}
		set {
			button.SetBool("focused", value);
		}
	}

	/// <summary>
	/// Matches any substring of the GameObject name, not the whole name.
	/// </summary>
	public bool Is(string nm) { return this.name.Contains(nm); }

	protected override void build() {
		base.build();
		// Availability is evaluated once, at build; later context changes need an explicit hide or
		// show.
		if (!IsAvailable) {
			hide();
		}
	}

	public void hide() {
		// Deactivates the Animator's object, not this component's own GameObject.
		button.gameObject.SetActive(false);
	}
	public void show() {
		button.gameObject.SetActive(true);
		// Reapplies localization on showing; loca is optional.
		loca?.onLocalization();
	}

	public override string stringify() {
		string strung = base.stringify();
		strung += "\nUN-USED?" + availability.notUsed;
		if (loca != null) {
			strung += "\nLOCA?" + loca.stringify();
		}
		return strung;
	}
}
