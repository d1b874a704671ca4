/*
 * Adds show and hide on top of the booted update object. materialize activates the GameObject and,
 * once boot reaches setupDelayed, resets the appearance, ensures a live cancellation source and
 * calls reactMaterialize. dematerialize unsubscribes from TinyFacebook, cancels and drops that
 * source, calls reactDematerialize and deactivates the GameObject. setupDelayed picks one of the
 * two from hideOnStartup, destroying a materialized object dematerializes it, and updates run only
 * while materialized.
 */
using System.Threading;
using UnityEngine;

public class TiniesPresence : TiniesObjectUpdate, iAppearance {
	[SerializeField][Tooltip("demat when boot is done")] private bool hideOnStartup = false;
	/// <summary>
	/// Cancelled and set to null by dematerialize and recreated by materialize, so work bound to
	/// MatToken lasts one materialized period.
	/// </summary>
	CancellationTokenSource materializeToken = new CancellationTokenSource();

	protected CancellationToken MatToken {
		get { return materializeToken.Token; }
	}

	WrapperAppearanceVisual _appearance;
	public WrapperAppearanceVisual Appearance { get { return _appearance; } }

	WrapperAppearance iAppearance.appearance { get { return Appearance; } }

	const string editor_only = "EditorOnly";

	protected override bool isGuide() {
		return gameObject.CompareTag(editor_only);
	}

	[SerializeField] TiniesPresence presenceParent;

	protected override void build() {
		base.build();
		subAppearance();
	}

	/// <summary>
	/// GetComponentInParent searches this GameObject first, then its ancestors.
	/// </summary>
	protected override void validate(bool force = false) {
		base.validate(force);
		if (force || presenceParent == null)
			presenceParent = GetComponentInParent<TiniesPresence>();
	}

	protected virtual bool mustBeMaterialized() {
		return !hideOnStartup;
	}

	protected override void setupDelayed() {
		base.setupDelayed();
		if (mustBeMaterialized()) {
			materialize();
		}
		else {
			dematerialize();
		}
	}

	public void OnRecycled() {
		dematerialize();
	}

	protected bool subAppearance() {
		if (_appearance == null) {
			_appearance = createAppearance();
		}
		return _appearance != null;
	}

	/// <summary>
	/// Returns null when setup on the new wrapper fails, which leaves Appearance null and makes
	/// subAppearance return false.
	/// </summary>
	protected virtual WrapperAppearanceVisual createAppearance() {
		WrapperAppearanceVisual appearance = new WrapperAppearanceVisual(this);
		appearance = appearance.setup();
		if (appearance == null)
			return null;
		return appearance;
	}

	protected override bool CanUpdate() {
		if (!base.CanUpdate())
			return false;
		return isMaterialized();
	}

	public void materialize() {
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);
		// Before setupDelayed only the GameObject is activated; the rest runs when setupDelayed
		// calls materialize again.
		var ready = IsReadyDelayed;
		if (!ready)
			return;

		if (Appearance != null)
			Appearance.reset();

		if (materializeToken == null || materializeToken.IsCancellationRequested)
			materializeToken = new CancellationTokenSource();

		reactMaterialize();
	}

	protected virtual void reactMaterialize() {
	}

	public void dematerialize() {
		// An active object that is still booting is left alone, but an inactive one is processed
		// even before its boot completes.
		if (gameObject.activeInHierarchy && !IsReadyDelayed)
			return;

		if (this is iTiniesFacebook) {
			TinyFacebook.unsub(this as iTiniesFacebook);
		}
		if (materializeToken != null) {
			materializeToken.Cancel();
			materializeToken.Dispose();
			materializeToken = null;
		}

		reactDematerialize();

		// Guarded so that a GameObject already being destroyed is not deactivated.
		if (!IsGameObjectDestroyed && gameObject.activeSelf) {
			gameObject.SetActive(false);
		}
	}

	protected virtual void reactDematerialize() {
		if (this is iStreamCrawler) {
			if (TiniesStreamCrawl.instance != null)
				TiniesStreamCrawl.instance.unsub(this as iStreamCrawler);
		}
	}

	protected override void onDestroy() {
		base.onDestroy();
		if (!IsReadyDelayed) return;
		if (isMaterialized()) {
			dematerialize();
		}
	}

	protected override string onDestroySanityCheck() {
		string r = base.onDestroySanityCheck();
		if (isMaterialized())
			r += " +materialized";
		return r;
	}

	/// <summary>
	/// False in edit mode and during boot, so CanUpdate blocks the update hooks until boot finishes
	/// and the GameObject is active in the hierarchy.
	/// </summary>
	public bool isMaterialized() {
		if (!Application.isPlaying)
			return false;
		if (!IsReadyDelayed)
			return false;
		return gameObject.activeInHierarchy;
	}

	public override string stringify() {
		string r = base.stringify();
		r += stringifyFormatStatus(isMaterialized(), "materialized");
		r += stringifyFormatStatus(_appearance != null, "appearence");
		if (_appearance != null)
			r += "\nappearance> " + _appearance.stringify();
		return r;
	}

	#region DEBUG

	[ContextMenu("log appearance")]
	void cmLogAppear() {
		if (Appearance == null) {
			Debug.LogWarning("no appearance");
			return;
		}
		Debug.Log(Appearance.stringify());
	}

	#endregion
}
