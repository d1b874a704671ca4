/*
 * Debug tab that draws the base layer content, then an "unlock items" button that logs a warning
 * when pressed.
 */
using UnityEngine;
using debugor;

public class DebugAddResourcesOnRuntime : DebugLayer {
	protected override string GetTabDescription() {
		return "runtime resources unlocks";
	}
	protected override void drawContent() {
		base.drawContent();
		if (drawButton("unlock items")) {
			Debug.LogWarning("nop, not implem");
		}
	}
}
