/*
 * Opens the cooking overlay and assigns the kitchen in its callback, but calls onDone immediately
 * rather than waiting for that callback.
 */
using System;
using DalteLix.Tico;
using DalteLix.Singleton;
using UnityEngine;
[Serializable]
public class TicoutOpenCookingOverlay : Ticout
{
	public SignatureKitchen kitchen;
	public override void Execute (Action onDone)
	{
        TiniesOverlay.openOverlay<OverlayCooking>(TiniesOverlays.cooking,(overlay)=> {
			overlay.SetKitchen(kitchen);
		});
		onDone?.Invoke ();
	}
}
