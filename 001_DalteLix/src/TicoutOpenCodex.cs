/*
 * Opens the codex overlay. Once the overlay's callback supplies it, switches to tabToFocus and
 * then calls onDone. A refused tab switch is logged as an error.
 */
using System;
using DalteLix.Tico;
using UnityEngine;
using DalteLix.Singleton;

[Serializable]
public class TicoutOpenCodex : Ticout
{
	public MetaType tabToFocus;

	override public void Execute(Action onDone)
	{
		TiniesOverlay.openOverlay<OverlayEncyclopedia>(TiniesOverlays.codex,(ovl)=>{ focusTab(ovl); onDone?.Invoke(); });
	}

	void focusTab(OverlayEncyclopedia ovl){
		if(!ovl.openCodex (tabToFocus)){
			Debug.LogError("can't swap to tab "+tabToFocus);
		}
	}
}
