/*
 * Each frame while falling, switches the controller to the zipline state as soon as the zipline
 * capacity reports it has found one. Without that capacity it does nothing.
 */
using UnityEngine.InputSystem;
using UnityEngine;

public class FallZiplineInput : MachinaState
{
    KappaToUseZipline kZip;
    KappaCollisionInfo kCollision;

    public override void OnEnter() {
        base.OnEnter();

        InitAction(ref kZip, false);
        InitProvider(ref kCollision);
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);

        if (kZip == null)
            return;

        if (kCollision.IsFalling() && kZip.hasFoundZipline())
        {
            SetControllerState<MastaOnZipline>();
        }
    }
}
