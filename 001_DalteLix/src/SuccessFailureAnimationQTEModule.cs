/*
 * A QTE module that plays a success or failure animator when the QTE ends. Both animators are
 * reset on launch. Each is reset again just before it plays. The returned task is the play task,
 * so awaiting it waits for the animation. A missing animator completes immediately.
 */
using System.Threading;
using UnityEngine;
using Cysharp.Threading.Tasks;
using DalteLix.Anify;

[System.Serializable]
public class SuccessFailureAnimationQTEModule : QTEModule
{
	[SerializeReference, SubclassSelector]
	public UniversalAnimator successAnim;
	[SerializeReference, SubclassSelector]
	public UniversalAnimator failureAnim;

	public override void OnLaunch(QTE qte)
	{
		base.OnLaunch(qte);
		successAnim?.Reset();
		failureAnim?.Reset();
	}

	public override UniTask OnSuccess(CancellationToken token)
	{
		successAnim?.Reset();
		if (successAnim == null)
			return UniTask.CompletedTask;
		return successAnim.PlayAsync(token);
	}

	public override UniTask OnFailure(CancellationToken token)
	{
		failureAnim?.Reset();
		if (failureAnim == null)
			return UniTask.CompletedTask;
		return failureAnim.PlayAsync(token);
	}
}
