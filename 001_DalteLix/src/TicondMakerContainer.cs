/*
 * PlayMaker action firing isSatisfied or isNotSatisfied from a TicondContainer object. On entry it
 * evaluates once and finishes; with everyFrame set, it keeps evaluating and firing on every
 * update.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine;

[ActionCategory("Ticond Maker")]
public class TicondMakerContainer : FsmStateAction
{
	[RequiredField]
	[ObjectType(typeof(TicondContainer))]
	public FsmObject container;

	public FsmEvent isSatisfied;
	public FsmEvent isNotSatisfied;

	public bool everyFrame;

	public override void OnEnter()
	{
		TriggerEvents();
		if (!everyFrame) Finish();
	}

	public override void OnUpdate()
	{
		TriggerEvents();
	}

	void TriggerEvents()
	{
		TicondContainer cont = (TicondContainer)container.Value;
		Fsm.Event(cont.IsSatisfied() ? isSatisfied : isNotSatisfied);
	}
}
