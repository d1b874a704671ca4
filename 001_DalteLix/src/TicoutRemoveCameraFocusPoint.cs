/*
 * Removes focusPoint from the target group picked by the base class over transitionDuration.
 * onDone runs once RemoveMember completes, or at once when no group is found.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
[Serializable]
public class TicoutRemoveCameraFocusPoint : TicoutCameraFocusPoint
{
	public override void Execute (Action onDone)
	{
		RemoveMemberAndExecute(onDone).Forget();
	}
	
	private async UniTaskVoid RemoveMemberAndExecute(Action onMemberRemoved){
		var proxy = GetCinemachineTargetGroup();
		if(proxy == null){
			onMemberRemoved?.Invoke();
			return;
		}	
		await proxy.RemoveMember( focusPoint, transitionDuration);
		onMemberRemoved?.Invoke();
	}
}
