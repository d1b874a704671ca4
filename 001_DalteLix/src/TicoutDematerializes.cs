/*
 * Dematerializes each non-null entry of targets. A null array and null entries are skipped.
 */
using System;
using DalteLix.Tico;
using UnityEngine;
[Serializable]
public class TicoutDematerializes : Ticout
{
	public TiniesMiomeObject[] targets;
	public override void Execute (Action onDone)
	{
		if(targets!=null){
			foreach(var target in targets){
				target?.dematerialize();
			}
		}
		onDone?.Invoke ();
	}
}
