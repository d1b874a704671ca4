/*
 * Stop resets _timePressed to -1 and switches the target controller to MastaDefaultInput.
 */
using DalteLix.Tico;
using UnityEngine;


public partial class TignalEarOrderStoppable : TignalEar
{
	public void Stop() {
		_timePressed = -1;
		brainTarget.Get().controller.SetState<MastaDefaultInput>();
	}
}
