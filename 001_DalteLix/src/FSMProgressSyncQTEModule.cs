/*
 * A QTE module that writes each reported progress value into the named float variable of a
 * PlayMaker FSM.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using HutongGames.PlayMaker;

[System.Serializable]
public class FSMProgressSyncQTEModule : QTEModule
{
	public PlayMakerFSM fsm;
	public string variableName;

	public override void OnProgress(float value)
	{
		fsm.FsmVariables.GetFsmFloat(variableName).Value = value;
	}
    
}
