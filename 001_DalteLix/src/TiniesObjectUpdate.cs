/*
 * Gives booted objects per-frame hooks. The component stays disabled from warmSetup until
 * setupDelayed, CanUpdate then gates update and updatefixed, and an optional counter runs
 * updateDelayed every few Update calls.
 */
using UnityEngine;

public class TiniesObjectUpdate : TiniesObject {
	// - manual optIn

	// - time based delay
	int _delay;
	int freqDelay;
	int freqLastUpdateFrame;

	protected override void build() {
		base.build();
		if (!enabled)
			Debug.LogWarning(getStamp() + " !enabled ???", this);
	}

	protected override void warmSetup() {
		base.warmSetup();
		enabled = false;
	}

	protected override void setupDelayed() {
		base.setupDelayed();
		enabled = true;
	}

	/// <summary>
	/// A negative frequency stops checkUpdateFreq from being called.
	/// </summary>
	protected void optOutDelay() {
		freqDelay = -1;
	}

	/// <summary>
	/// With frequence 3, _delay counts 3, 2, 1, 0 over four Update calls, so updateDelayed fires on
	/// the fourth call and every fourth frame after that.
	/// </summary>
	protected void optInDelay(int frequence) {
		freqDelay = frequence;
		_delay = freqDelay;
	}

	void FixedUpdate() {
		if (!CanUpdate())
			return;
		updatefixed();
	}

	void Update() {
		if (!CanUpdate())
			return;
		update();
		if (freqDelay > 0)
			checkUpdateFreq();
	}

	void checkUpdateFreq() {
		if (_delay > 0) {
			_delay--;
			return;
		}
		updateDelayed();
		_delay = freqDelay;
	}

	protected virtual void updateDelayed() {}
	protected virtual void update() {}
	protected virtual void updatefixed() {}

	protected virtual bool CanUpdate() {
		return IsReadyDelayed;
	}

	public override string stringify() {
		string r = base.stringify();
		if (freqDelay > 0) {
			r += "\nupdate.delayed freq=" + freqDelay;
			r += "\nupdate.last.frame: " + freqLastUpdateFrame;
		}

		return r;
	}
}
