/*
 * Overlay subscreen showing controller help for the active controller. Each Layout pairs a
 * platform with pivot CanvasGroups. On delayed setup and on each controller swap, every layout is
 * hidden, then the first layout for the active platform is shown, narrowed on Switch by a "pro" or
 * "joys" name-suffix filter. The shown pivot then gets its keyboard mappings set and its
 * localizations refreshed.
 */
using DalteLix.Chronos;
using DalteLix.Newton;
using UnityEngine;
using UnityEngine.UI;

public class UIGamepadMenu : UIOverlaySubscreen, TiniesControllerSwapper.iControllerSwapper {

	[System.Serializable]
	public struct Layout {
		public TiniesControllerSwapper.Platform platform;
		public CanvasGroup[] pivots;

		public void hide() {
			foreach (var pivot in pivots) {
				pivot.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// hide all others not relevant, (filter should be the character itself "x" / "y" / "a" / "b" for instance)
		/// </summary>
		/// <param name="filter"></param>
		/// <returns></returns>
		public GameObject show(string filter = null) {
			GameObject firstShown = null;

			if (!string.IsNullOrEmpty(filter)) {
				filter = filter.ToLower();
			}
			// A null or empty filter shows every pivot. Otherwise only pivots whose lower-cased
			// name ends with the filter are shown, e.g. "Help_Pro" for "pro".
			bool isPartialFilter = !string.IsNullOrEmpty(filter);
			foreach (CanvasGroup pivot in pivots) {

				bool isShown = false;
				if (!isPartialFilter) {
					isShown = true;
				} else {
					isShown = pivot.name.ToLower().EndsWith(filter);
				}

				if (isShown && firstShown == null) {
					firstShown = pivot.gameObject;
				}

				pivot.gameObject.SetActive(isShown);
				// Alpha is set with the active state, so a shown pivot is fully visible.
				pivot.alpha = isShown ? 1 : 0;
			}
			// Null when no pivot matched the filter.
			return firstShown;
		}

		/// <summary>
		/// hide all others not relevant, (filter should be the character itself "x" / "y" / "a" / "b" for instance)
		/// </summary>
		/// <param name="filter"></param>
		/// <returns></returns>
		public CanvasGroup get(string filter = null) {
			if (!string.IsNullOrEmpty(filter)) {
				filter = filter.ToLower();
			}

			// An empty array yields null; otherwise the first pivot is the fallback when there is
			// no filter or no match.
			if (pivots.Length == 0) { return null; }

			foreach (CanvasGroup pivot in pivots) {
				if (pivot == null) { continue; }
				if (!string.IsNullOrEmpty(filter) && pivot.name.ToLower().EndsWith(filter)) {
					return pivot;
				}
			}
			return pivots[0];
		}
	}

	[SerializeField]
	Layout[] layouts;

	protected override bool isVerbose() { return base.isVerbose() || Terbosity.Input; }

	protected override void setupDelayed() {
		base.setupDelayed();
		doSwapControllerIcons();
	}

	/// <summary>
	/// individually icon button & label swapper
	/// </summary>
	override public void doSwapControllerIcons() {
		base.doSwapControllerIcons();

		DataControllerBlueprint actualController = TiniesControllerSwapper.GetActiveController();

		string filter = null;
		if (actualController.Platform == TiniesControllerSwapper.Platform.nin_switch) {
			// Pro is checked before Joys; other Switch setups get no filter, so every pivot of
			// that layout is shown.
			if (SwitchStatics.IsSwitchPro) {
				filter = "pro";
			} else if (SwitchStatics.IsSwitchJoys) {
				filter = "joys";
			} else {
				filter = null;
			}
		}

		Debug.Log($"control.menu.platform : {actualController.Platform}");

		doSwap(actualController.Platform, filter);
	}

	void doSwap(TiniesControllerSwapper.Platform plaform, string filter = null) {

		int useLayoutIndex = -1;
		for (var i = 0; i < layouts.Length; i++) {
			// Only the first layout for the platform is used, but every layout is hidden first.
			if (useLayoutIndex < 0 && layouts[i].platform == plaform) {
				useLayoutIndex = i;
			}
			layouts[i].hide();
		}

		if (useLayoutIndex >= 0) {


			var main = layouts[useLayoutIndex].show(filter);
			Debug.Log(main, main);
			// If nothing was shown, keyboard setup and the localization refresh are skipped.
			if (main == null) { return; }

			if (layouts[useLayoutIndex].platform == TiniesControllerSwapper.Platform.keyboard) {
				// The keyboard layout uses the object returned by show, which is not null here.
				UiInputKeyboardMapping[] mapss = main.GetComponentsInChildren<UiInputKeyboardMapping>();
				if (mapss.Length == 0) {
					Debug.LogWarning("no keyboard mapping found ?");
				} else {
					foreach (UiInputKeyboardMapping map in mapss) {
						map.set();
					}
				}

				// The direction widget is optional, hence the null-conditional call.
				main.GetComponentInChildren<UiInputKeyboardDirection>()?.set(ActionVerb.Style.black);
			}

			// Refreshes localization only on the shown pivot's children.
			foreach (TiniesLocalizationStatic loca in main.GetComponentsInChildren<TiniesLocalizationStatic>()) {
				loca.onLocalization();
			}
		}
	}
}
