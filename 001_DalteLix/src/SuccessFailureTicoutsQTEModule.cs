/*
 * A QTE module that executes the success ticouts on success and the failure ticouts on failure.
 * Both run synchronously and return an already completed task, so awaiting the result waits for
 * nothing.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class SuccessFailureTicoutsQTEModule : QTEModule
{
	[SerializeReference, SubclassSelector]
	public Ticout[] onSuccessTicouts;
	[SerializeReference, SubclassSelector]
	public Ticout[] onFailureTicouts;

	public override UniTask OnSuccess(CancellationToken token)
	{
		TicoUtility.ExecuteAll(onSuccessTicouts);
		return UniTask.CompletedTask;
	}

	public override UniTask OnFailure(CancellationToken token)
	{
		TicoUtility.ExecuteAll(onFailureTicouts);
		return UniTask.CompletedTask;
	}

}
