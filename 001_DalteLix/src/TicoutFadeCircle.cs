/*
 * Runs the circle fade toward target, or toward the current tiny's UI fader pivot when
 * onActiveTiny is set. The fade call receives onDone and runs it.
 */
using System;
using DalteLix.Tico;
using UnityEngine;


[Serializable]
public class TicoutFadeCircle : Ticout
{
	public bool reveal;

	public bool onActiveTiny = false;
	public Transform target;
	public override void Execute(Action onDone) {
		if ( onActiveTiny ) {
			// Overwrites the serialized target field, so the resolved pivot stays in target after
			// this run.
			target = TinySelector.instance.getCurrentTiny().getPivotUiFader();
		}
        CircleFadeTransition.instance.asyncFadeToTransform(target, reveal, onDone);
	}
}
