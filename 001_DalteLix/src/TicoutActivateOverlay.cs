/*
 * Opens the chosen overlay through TiniesOverlay.openOverlay and signals completion at once,
 * without waiting for the overlay.
 */
using System;
using DalteLix.Tico;
using UnityEngine;


[Serializable]
public class TicoutActivateOverlay : Ticout
{
	public TiniesOverlays overlayToActivate;
	public override void Execute (Action onDone)
	{
		TiniesOverlay.openOverlay (overlayToActivate);
		onDone?.Invoke ();
	}
}
