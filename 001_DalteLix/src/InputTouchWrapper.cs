/*
 * Static pointer queries that read the mouse. On touch-capable devices with active touches, the
 * first touch replaces the mouse result, and the second touch replaces it for the right button.
 */
using UnityEngine;

public class InputTouchWrapper {
	private static bool _left;
	public static bool leftPressed {
		get {
			// True when the mouse button went down this frame, replaced by whether touch 0 began
			// whenever any touch exists.
			var pressed = Input.GetMouseButtonDown(0);
			if(Input.touchSupported) {
				if(Input.touches.Length > 0) {
					pressed = Input.touches[0].phase == TouchPhase.Began;
				}
			}
			
			// Either branch leaves _left equal to pressed, so the getter returns the same value as
			// pressed.
			if(!_left && pressed) {
				_left = true;
			} else if(_left && !pressed) {
				_left = false;
			}

			return _left;
		}
	}

	public static bool leftPressing {
		get {
			var bounded = Input.GetMouseButton(0);
			if(Input.touchSupported) {
				if(Input.touches.Length > 0) {
					var phase = Input.touches[0].phase;
					// Began and Ended count as not held here.
					bounded = phase == TouchPhase.Moved || phase == TouchPhase.Stationary;
				}
			}

			return bounded;
		}
	}

	/// <summary>
	/// The right button maps to the second touch, which is used only when at least two touches
	/// exist.
	/// </summary>
	public static bool rightPressing {
		get {
			var bounded = Input.GetMouseButton(1);
			if(Input.touchSupported) {
				if(Input.touches.Length > 1) {
					var phase = Input.touches[1].phase;
					bounded = phase == TouchPhase.Moved || phase == TouchPhase.Stationary;
				}
			}

			return bounded;
		}
	}

	public static Vector2 screenPosition {
		get {
			var position = (Vector2)Input.mousePosition;

			if(Input.touchSupported) {
				if(Input.touches.Length > 0) {
					position = Input.touches[0].position;
				}
			}

			return position;
		}
	}
}
