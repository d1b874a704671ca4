using DalteLix.Tico;
using UnityEngine;


public abstract class TignalEarOrderStoppable : TignalEar
{
    public BrainSelector brainTarget;

	/// <summary>
	/// Hands the target brain's controller back to MastaDefaultInput, ending whatever order state
	/// it was in.
	/// </summary>
	public void Stop() {
		brainTarget.Get().controller.SetState<MastaDefaultInput>();
	}
}
