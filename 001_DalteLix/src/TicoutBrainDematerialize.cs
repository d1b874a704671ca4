/*
 * Resolves a brain from the BrainSelector and dematerializes it. A null selector or an unresolved
 * brain only logs a warning. onDone is called on every path.
 */
using System;
using DalteLix.Tico;
using UnityEngine;


[Serializable]
public class TicoutBrainDematerialize : Ticout
{
	public BrainSelector target;

	public override void Execute(Action onDone) {
		if(target == null){
			Debug.LogWarning("TicoutBrainDematerialize	tinte issue : null target");
			onDone?.Invoke();
			return;
		}
		var targetBrain = target.Get();
		if(targetBrain==null){
			Debug.LogWarning("TicoutBrainDematerialize	tinte issue : no brain solved ?");
			onDone?.Invoke();
			return;
		}
		targetBrain?.dematerialize();

		onDone?.Invoke();
	}
}
