/*
 * Builds a TicoutAddCameraFocusPoint from the inherited camera, target, focus point and transition
 * settings plus a weight, 1 by default. A target object that is not a CinemachineTargetGroupProxy
 * reaches it as null.
 */
using HutongGames.PlayMaker;

using DalteLix.Tico;

public class TicoutMakerAddCameraFocusPoint : TicoutMakerCameraFocusPoint
{
    [RequiredField, Tooltip("The weight of the focus point. 1 means it has the same weight of the selected tiny")]
    public FsmFloat weight = 1;

    protected override Ticout CreateTicout()
    {
        return new TicoutAddCameraFocusPoint()
        {
            useGameCamera = this.useGameCamera.Value,
            target = this.target.Value as CinemachineTargetGroupProxy,
            focusPoint = this.focusPoint.Value.transform,
            transitionDuration = this.transitionDuration.Value,

            weight = this.weight.Value
        };
    }
}
