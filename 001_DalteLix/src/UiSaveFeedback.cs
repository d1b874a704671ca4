/*
 * Save indicator. call shows it for at least minTime seconds. The coroutine fades it in through
 * the Animator's "visible" flag, counts down, waits until saving ends, fades it out and hides it.
 * Hiding from outside stops the coroutine.
 */
using System.Collections;
using UnityEngine;

public class UiSaveFeedback : TinyObjectUiCanvas {
	public Animator
		controller;

	float _localTime;
	Coroutine
		_thread;

	/// <summary>
	/// Busy only while the coroutine runs and countdown time remains.
	/// </summary>
	public bool IsBusy => _thread != null && _localTime > 0;

	public void call( float minTime = 1f ) {
		_localTime = minTime;

		// When already visible, only the remaining time is reset. For example, call(2) made 0.5 s
		// after call(1) makes the running loop count down from 2.
		if(isVisible())
			return;

		show();
		if( _thread == null )
			_thread = StartCoroutine(execRun());
	}

	IEnumerator execRun() {
        controller.SetBool("visible", true);
		yield return new WaitForSeconds(0.33f);

		while(_localTime > 0) {
			_localTime -= Time.deltaTime;
			yield return null;
		}

		yield return new WaitUntil(() => !SaveMgr.IsSaving);

		controller.SetBool("visible", false);
		yield return new WaitForSeconds(0.33f);
		// Cleared before hide so applyVisiblity does not stop this coroutine.
		_thread = null;

		hide();
	}

    protected override void applyVisiblity(bool visible) {
        base.applyVisiblity(visible);
        if(!visible) {
			if(_thread != null)
                StopCoroutine(_thread);

			_thread = null;
        }
    }
}
