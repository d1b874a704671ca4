/*
 * Concrete camera focus-point action that fills a TicoutRemoveCameraFocusPoint with every input
 * inherited from TicoutMakerCameraFocusPoint.
 */
using Cinemachine;
using HutongGames.PlayMaker;
using DalteLix.Tico;
using UnityEngine;

public class TicoutMakerRemoveCameraFocusPoint : TicoutMakerCameraFocusPoint
{
    protected override Ticout CreateTicout()
    {
        return new TicoutRemoveCameraFocusPoint()
        {
            useGameCamera = useGameCamera.Value,
            target = target.Value as CinemachineTargetGroupProxy,
            focusPoint = focusPoint.Value.transform,
            transitionDuration = transitionDuration.Value,
        };
    }
}
