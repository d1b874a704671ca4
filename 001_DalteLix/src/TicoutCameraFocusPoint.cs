/*
 * Holds the shared settings for adding or removing a camera focus point. Subclasses call
 * GetCinemachineTargetGroup, which returns the game camera's global target group when
 * useGameCamera is true and the assigned target otherwise. The group can be null, and subclasses
 * handle that case.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;

public abstract class TicoutCameraFocusPoint : Ticout
{
	[VisibleWhenBoolAttribute(nameof(useGameCamera), false)]
	public CinemachineTargetGroupProxy target;
	public bool useGameCamera = true;
	public Transform focusPoint;

	[TooltipAttribute("The time it takes for the weight to be at its max"), MinAttribute(0.01f)]
	public float transitionDuration = 1f;

	protected CinemachineTargetGroupProxy GetCinemachineTargetGroup(){
		return useGameCamera? GetGameCameraTargetGroup() : target;
	}
	private CinemachineTargetGroupProxy GetGameCameraTargetGroup(){
		return CameraResourcesLocator.instance.globalTargetGroup;
	}
}
