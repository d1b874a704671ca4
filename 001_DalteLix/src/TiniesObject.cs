/*
 * Runs a staged, coroutine-driven boot for scene objects. uStart refuses a second start, marks the
 * boot as executing and launches execSetup. execSetup waits for EngineStartup and for any boot
 * lock, then calls setupInternalEarly, setupInternal and setupLate one frame apart. It then waits
 * for active children, and optionally for a controlled selection, before setupDelayed. Each stage
 * hook writes its BootState into the shared boot struct, whose ordered values drive
 * IsReadyDelayed, the debug strings and the stamps, while editor validation keeps preexist true on
 * scene instances and false on source prefabs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class TiniesObject : TiniesEnablable {
	/// <summary>
	/// Values are declared in boot order and compared with &gt; and &gt;=, so any new stage has to
	/// keep that order.
	/// </summary>
	public enum BootState {
		none = 0,
		execSetup,
		setupEarly,
		setup,
		setupLate,
		setupDelayed
	}

	/// <summary>
	/// Mutable struct stored in a field, so its members are changed in place during boot; copying
	/// it into a local would detach later changes.
	/// </summary>
	protected struct Boot {
		public string stringify { get; private set; }
		/// <summary>
		/// Writing through State also refreshes stringify; writing the state field directly leaves
		/// that text stale.
		/// </summary>
		public BootState State {
			get { return state; }
			set {
				state = value;
				stringify = "state:" + value;
			}
		}
		public int frameStart;
		public int frameEnabled;
		public int frameDisabled;
		public BootState state;
		/// <summary>
		/// Calls to set are dropped unless UNITY_EDITOR is defined, so this debug text only appears
		/// in editor builds.
		/// </summary>
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		public void set(string msg) {
			stringify = msg;
		}
		public Coroutine co;
	}

	/// <summary>
	/// Set by validateInstance on scene instances and cleared by validateSource on source prefabs;
	/// it is read-only in the inspector.
	/// </summary>
	[SerializeField][ReadOnly] bool preexist;

	protected Boot boot;

	[SerializeField] TiniesObject[] _children;

	protected bool _delay_selection = false;

	const string stripSeparator = "/";

	public virtual string Summary() {
		return null;
	}

	/// <summary>
	/// The setter warns each time the flag becomes false.
	/// </summary>
	public bool Preexist {
		get { return preexist; }
		protected set {
			preexist = value;
			if (!preexist)
				Debug.LogWarning("CHECK: removed preexist flag on :" + name, this);
		}
	}

	/// <summary>
	/// True from setupDelayed onward, the last stage execSetup reaches, so it marks a fully booted
	/// object.
	/// </summary>
	public bool IsReadyDelayed {
		get { return boot.state >= BootState.setupDelayed; }
	}

	/// <summary>
	/// Only x and y change and the current z is kept; for example, a target at (5,5,3) with offset
	/// (1,2) moves this object to (6,7) at its own z.
	/// </summary>
	public void spawnAt(Vector2 coord) {
		Vector3 pos = transform.position;
		pos.x = coord.x;
		pos.y = coord.y;
		transform.position = pos;
		isVerbose();
	}

	public void spawnAt(Transform tar) {
		spawnAt(tar.position);
	}

	public void spawnAt(Transform tar, Vector2 offset) {
		spawnAt(tar.position + (Vector3)offset);
	}

	/// <summary>
	/// Both frame counters are stamped at build, so getStamp shows a frame before any enable or
	/// disable event has happened.
	/// </summary>
	protected override void build() {
		base.build();
		boot.frameStart = Time.frameCount;
		boot.frameEnabled = Time.frameCount;
	}

	protected override void validateInstance(bool force = false) {
		base.validateInstance(force);
		if (!preexist) {
			preexist = true;
			logLocal("preexist");
			setDirty();
		}
	}

	protected override void validateSource(bool force = false) {
		base.validateSource(force);
		if (preexist) {
			preexist = false;
			Debug.LogWarning(name + " /! ISSUE source prefabs cannot preexist, reset to false", this);
			setDirty();
		}
	}

	/// <summary>
	/// Any state above none means the boot already started; the component is then disabled instead
	/// of booting twice.
	/// </summary>
	protected override void uStart() {
		base.uStart();
		if (boot.state > BootState.none) {
			Debug.LogError(string.Format("_state:{0} already exec during uStart() ?", boot.state), this);
			enabled = false;
			return;
		}
		warmSetup();
		// The handle stays set until execSetup ends, so a non-null boot.co means setup is still
		// running (shown as +coSetup).
		boot.co = StartCoroutine(execSetup());
	}

	protected virtual void warmSetup() {
		boot.State = BootState.execSetup;
	}

	protected override void onEnabled() {
		base.onEnabled();
		boot.frameEnabled = Time.frameCount;
	}

	protected override void onDisabled() {
		base.onDisabled();
		boot.frameDisabled = Time.frameCount;
	}

	IEnumerator execEngineWait() {
		yield return new WaitUntil(() => !EngineStartup.IsBusy);
	}

	IEnumerator execInternalLock() {
		logBoot("locked", transform);
		yield return new WaitUntil(() => !evalBootLocked());
		logBoot("unlocked", transform);
	}

	/// <summary>
	/// Waits for active serialized children to reach setupDelayed, then, when _delay_selection is
	/// set, for a TinySelector instance that has a controlled selection.
	/// </summary>
	protected virtual IEnumerator execDelayedSetup() {
		yield return execWaitOthers(_children);
		if (_delay_selection) {
			yield return new WaitUntil(() => TinySelector.instance != null);
			yield return new WaitUntil(() => TinySelector.instance.HasControlledSelection);
		}
	}

	/// <summary>
	/// Skips null entries and this object itself; active others are awaited one after another until
	/// each reports IsReadyDelayed, and inactive ones are passed over.
	/// </summary>
	protected IEnumerator execWaitOthers(TiniesObject[] others, bool mustBeActive = false) {
		if (others == null || others.Length == 0)
			yield break;
		for (int i = 0; i < others.Length; i++) {
			TiniesObject other = others[i];
			if (other == null || other == this)
				continue;
			if (mustBeActive) {
				if (!other.gameObject.activeInHierarchy)
					Debug.LogError("can't wait.others deactivated: " + other.name, other);
				continue;
			}
			if (other.gameObject.activeInHierarchy)
				yield return new WaitUntil(() => other.IsReadyDelayed);
		}
	}

	/// <summary>
	/// Stage order matters: each hook follows the previous state, and the null yields place
	/// setupEarly, setup and setupLate on separate frames.
	/// </summary>
	IEnumerator execSetup() {
		yield return execEngineWait();
		yield return execInternalLock();

		setupInternalEarly();
		yield return null;

		setupInternal();
		yield return null;

		setupLate();

		yield return execDelayedSetup();
		setupDelayed();

		if (!GameSetup.Existed) {
			// HACK: wait one frame for GameSetup to be gracefully instancied, be sure to have ready from singletons.
			yield return null;
		}

		// Clearing the handle marks the coroutine as finished for stringifyOneLiner.
		boot.co = null;
	}

	/// <summary>
	/// Overrides can hold the boot until extra conditions clear, because execInternalLock
	/// re-evaluates this every frame.
	/// </summary>
	protected virtual bool evalBootLocked() {
		return EngineBoot.IsBooting;
	}

	/// <summary>
	/// Compares against the scene at loaded index 0 rather than SceneManager.GetActiveScene, so the
	/// result follows scene load order.
	/// </summary>
	protected bool isSceneOwnerActive() {
		var activeScene = SceneManager.GetSceneAt(0);
		return activeScene == gameObject.scene;
	}

	protected virtual void setupInternalEarly() {
		boot.State = BootState.setupEarly;
		logBoot("<b>setupEarly</b>", this);
	}

	protected virtual void setupInternal() {
		boot.State = BootState.setup;
		logBoot("<b>setup</b>", this);
	}

	protected virtual void setupLate() {
		boot.State = BootState.setupLate;
		logBoot("<b>setupLate</b>", this);
	}

	protected virtual void setupDelayed() {
		boot.State = BootState.setupDelayed;
		logBoot("<b>setupDelayed</b>", this);
	}

	protected virtual void setupLocalDebug() {

	}

	protected virtual void drawGiz() {
	}

	protected virtual void drawGizSelec() {
	}

	/// <summary>
	/// Silent unless local verbosity is on; with no target the log is tied to this component, in
	/// the form frame@stamp:boot:message.
	/// </summary>
	void logBoot(string ct, Component tar = null) {
		if (!IsLocalVerbose) {
			return;
		}
		if (tar == null) {
			tar = this;
		}
		Debug.Log($"{Time.frameCount}@{solveStamp()}:boot:{ct}", tar);
	}

	/// <summary>
	/// Boot flags are appended only in play mode, for example " -ready +coSetup +PREEXIST" while
	/// the object is still booting.
	/// </summary>
	public override string stringifyOneLiner() {
		string r = base.stringifyOneLiner();
		if (Application.isPlaying) {
			if (IsReadyDelayed)
				r += " +ready";
			else
				r += " -ready";
			if (boot.co != null)
				r += " +coSetup";
			if (preexist)
				r += " +PREEXIST";
		}
		return r;
	}

	/// <summary>
	/// Lists each child together with its readiness, for example "door?True".
	/// </summary>
	public override string stringify() {
		if (gameObject == null)
			return "~";
		string r = base.stringify();
		if (!string.IsNullOrEmpty(boot.stringify))
			r += "\nboot:" + boot.stringify;
		if (_children != null) {
			r += "\nChildren x" + _children.Length;
			foreach (TiniesObject c in _children)
				r += "\n  " + c.name + "?" + c.IsReadyDelayed;
		}
		return r;
	}

	protected override string getStamp() {
		return base.getStamp() + $" [{boot.state}] @{boot.frameEnabled} @{boot.frameDisabled} ";
	}

	/// <summary>
	/// Keeps the text after the last "/": "props/door" gives "door", and a uid without "/" is
	/// returned unchanged.
	/// </summary>
	public static string stripCategory(string uid) {
		if (uid.Contains(stripSeparator)) {
			return uid.Substring(uid.LastIndexOf(stripSeparator) + 1);
		}
		return uid;
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void checkDebugSelection() {
		if (isEditorSelected()) {
			Debug.LogWarning("object is selected, flagged for FULL verbosity");
			Verbosity = true;
		}
	}
}
