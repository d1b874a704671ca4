/*
 * Abstract PlayMaker action holding the inputs shared by camera focus-point ticouts: an optional
 * CinemachineTargetGroupProxy target, a required focus game object, a game-camera flag that
 * defaults to true, and a required transition duration that defaults to 1.
 */
using Cinemachine;
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine;

public abstract class TicoutMakerCameraFocusPoint : FsmStateTicoutAction
{
    [ObjectType(typeof(CinemachineTargetGroupProxy))]
    public FsmObject target;
    [RequiredField]
    public FsmGameObject focusPoint;
    public FsmBool useGameCamera = true;
    [HutongGames.PlayMaker.TooltipAttribute("The time it takes for the weight to be at its max")]
    [RequiredField]
    public FsmFloat transitionDuration = 1f;
}
