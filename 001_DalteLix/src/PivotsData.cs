/*
 * Abstract linked pivot. Subclasses report whether it has a target, is unlocked or is disabled.
 * refresh shows the object only when unlocked, and the selection gizmo draws a line to each linked
 * pivot: cyan if that pivot has a target, red otherwise.
 */
using fwp.screens;
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.InputSystem;

public abstract class PivotsData : TiniesObject {
	[Header("links")]
	public PivotsData[]
		others;

	public abstract bool hasTarget();
	public abstract bool isUnlocked();
	public abstract bool isDisabled();

	public bool isSelectable() {
		return isUnlocked();
    }

	public void refresh() {
		updateVisual();
    }

	protected virtual void updateVisual() {
		gameObject.SetActive(isUnlocked());
	}

    protected override void drawGizSelec()
    {
		base.drawGizSelec();

		foreach(var other in others) {
			Color c = Color.cyan;
			if(!other.hasTarget())
				c = Color.red;
			Debug.DrawLine(this.transform.position, other.transform.position, c);
        }
    }
}
