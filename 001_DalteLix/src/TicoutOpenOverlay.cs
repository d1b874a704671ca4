/*
 * Opens the chosen overlay and signals completion without waiting for it.
 */
using System;
using DalteLix.Tico;

[Serializable]
public class TicoutOpenOverlay : Ticout
{
	public TiniesOverlays overlay;
	public override void Execute (Action onDone)
	{
		TiniesOverlay.openOverlay (overlay);
		onDone?.Invoke ();
	}
}
