/*
 * Timeline ear that runs a single TicoutOrder and disables an optional Animator while the order
 * runs. When the ear ends, it re-enables that Animator and, unless timeAtEndOfOrder is -1, moves
 * the director to that time.
 */
using System;
using DalteLix.Tico;
using UnityEngine;
using UnityEngine.Timeline;


public class TignalEarOrder : TignalEar
{
	[Tooltip("This Animator will be killed while the order is ongoing. Leave blank if no Animator to kill")]
	public Animator animatorToKill;
	[Tooltip("The Timeline will jump at this time at the end of order (in seconds). Leave -1 if no jump needed")]
	public float timeAtEndOfOrder = -1;

    [SerializeReference][SubclassSelector]
	public TicoutOrder order;
    protected override void Execute(Action onDone)
	{
		if(animatorToKill)
			animatorToKill.enabled = false;

		order.Execute(onDone);
    }


	protected override void Ended()
	{
		// The base end handling runs before the Animator is restored and the time jump is applied.
		base.Ended();
		if(animatorToKill)
			animatorToKill.enabled = true;

		if(timeAtEndOfOrder != -1)
		{
			director.time = timeAtEndOfOrder;
		}
	}
}
