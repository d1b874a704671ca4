/*
 * Localized label that, on validation, rotates and stretches its line image so the line runs from
 * its own position to pointTo.
 */
using DalteLix.Newton;
using UnityEngine;
using UnityEngine.UI;


public class UIGamepadLabel : TiniesLocalizationStatic {
	public Transform pointTo;
	public Image line;

	protected override void validateInstance(bool force = false) {
		base.validateInstance(force);
		Vector3 differ = pointTo.position - line.transform.position;
		// An offset of (3, 4) gives an angle of about 53.13 degrees and a line width of 5.
		float angle = Mathf.Atan2(differ.y, differ.x) * Mathf.Rad2Deg;
		line.transform.rotation = Quaternion.Euler(0, 0, angle);
		// Resetting the scale makes the width in sizeDelta match the world-space distance, while
		// the height is kept.
		line.transform.localScale = Vector3.one;
		line.rectTransform.sizeDelta = new Vector2(differ.magnitude, line.rectTransform.sizeDelta.y);
	}
}
