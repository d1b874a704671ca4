/*
 * Lets an object opt into a frame-counted update. optin_update stores a frequency and enables the
 * component, Update runs optiUpdate every updateFrq frames, and LateUpdate follows on those same
 * frames. Disabling clears the frequency, so updates stop until the object opts in again.
 */
using UnityEngine;

public class TiniesObjectUpdateOptIn : TiniesObject {

	uint lastFrameUpdated;

	// - manual optIn with cleaner delay
	uint curFrq;
	uint updateFrq;

	/// <summary>
	/// Assumes 60 frames per second, so 30 frames gives 0.5 seconds.
	/// </summary>
	public float freqToTime(uint frq) {
		return (float)frq / 60f;
	}

	public float freqToTime() {
		return freqToTime(updateFrq);
	}

	public bool IsOptInUpdate { get { return enabled && updateFrq != 0; } }

	/// <summary>
	/// Returns the current frequency, which stays zero unless already opted in; overrides return a
	/// nonzero value to start updating after setupDelayed.
	/// </summary>
	protected virtual uint optInOnStartup() {
		return updateFrq;
	}

	protected override void setupDelayed() {
		base.setupDelayed();
		uint optIn = optInOnStartup();
		if (optIn > 0)
			optin_update(optIn);
	}

	protected void optout_update() {
		updateFrq = 0;
	}

	protected void optin_update(uint freq = 1) {
		if (!gameObject.activeInHierarchy) {
			Debug.LogError(name + " : MUST be active to provide coroutines", gameObject);
			return;
		}
		updateFrq = freq;
		curFrq = 0;
		if (!enabled)
			enabled = true;
	}

	protected override void onEnabled() {
		base.onEnabled();
	}

	protected override void onDisabled() {
		base.onDisabled();
		updateFrq = 0;
	}

	void Update() {
		if (!IsOptInUpdate)
			return;
		curFrq++;
		// With updateFrq 3 the counter goes 1, 2, 3 and fires on the third frame; with updateFrq 1
		// it fires every frame.
		if (curFrq >= updateFrq) {
			curFrq = 0;
			optiUpdate();
		}
	}

	void LateUpdate() {
		if (!IsOptInUpdate)
			return;
		// curFrq is zero only on frames where optiUpdate just ran, or right after optin_update
		// reset it.
		if (curFrq == 0)
			optiLateUpdate();
	}

	protected virtual void optiUpdate() {
		lastFrameUpdated = (uint)Time.frameCount;
	}

	protected virtual void optiLateUpdate() { }

	public override string stringify() {
		string r = base.stringify();
		if (IsOptInUpdate) {
			r += " optin:update";
			r += "\nupdate freq.current:" + curFrq + " @ freq:" + updateFrq;
			if (lastFrameUpdated == 0)
				r += "\nno recorded activity";
			else
				r += "\n\tlast recorded activity @ frame#" + lastFrameUpdated;
		} else {
			r += " optout:update";
		}
		return r;
	}
}
