/*
 * Overrides TicoutOrder's OrderTo hook. It gives the brain's KappaController a
 * WaitForTransformRoutine that holds the other brain's transform and distanceFromWhichToWait.
 * onDone fires once the routine is set, not when the waiting ends.
 */
using DalteLix.Tico;
using UnityEngine;
using System;

[Serializable]
public class TicoutOrderToWaitForBrain : TicoutOrder
{
	[MinAttribute(0)]
	public float distanceFromWhichToWait = 3f;
	public BrainSelector brainToWaitFor;
	override protected void OrderTo (BrainBase brain, Action onDone)
	{
		
		var metaRoutine = new WaitForTransformRoutine ()
		{
			transformToWaitFor = brainToWaitFor.Get ().transform,
			distanceFromWhichToWait = this.distanceFromWhichToWait,
		};
		brain.GetConcreteCapacityOfType<KappaController> ().SetMetaRoutine ( metaRoutine);
		onDone?.Invoke ();
	}
}
