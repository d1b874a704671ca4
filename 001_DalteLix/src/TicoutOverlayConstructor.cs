/*
 * Marked obsolete, and Execute always throws NotImplementedException, so running it fails.
 */
using System;
using DalteLix.Tico;


[System.Obsolete]
[Serializable]
public class TicoutOverlayConstructor : Ticout {

	public int buildingQuantity = -1;

	public override void Execute(Action onDone) {
		throw new NotImplementedException("obselete");
	}
}
