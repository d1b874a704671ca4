/*
 * Adds focusPoint to the target group picked by the base class, with the given weight and the
 * base's transitionDuration. Execute returns at once because the task is fire-and-forget, and
 * onDone runs only after AddMember completes. If no group is found, it completes immediately.
 */
using System;
using Cysharp.Threading.Tasks;
using DalteLix.Tico;
using UnityEngine;


[Serializable]
public class TicoutAddCameraFocusPoint : TicoutCameraFocusPoint
{
	[TooltipAttribute("The weight of the focus point. 1 means it has the same weight of the selected tiny"), MinAttribute(0)]
	public float weight = 1f;
	
	public override void Execute (Action onDone)
	{
		AddMemberAndExecute(onDone).Forget();
	}
	
	private async UniTaskVoid AddMemberAndExecute(Action onMemberAdded){
		var proxy = GetCinemachineTargetGroup();
		if(proxy == null){
			onMemberAdded?.Invoke();
			return;
		}	
		await proxy.AddMember(focusPoint, weight, transitionDuration);
		onMemberAdded?.Invoke();
	}
}
