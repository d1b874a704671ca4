/*
 * Adds Cinemachine access to the camera manager: the brain and the target-group proxy, published
 * through the static cinema.
 */
using Cinemachine;
using UnityEngine;

public class TiniesCameraMgrCinemachine : TiniesCameraMgr
{
    #region STATIC

    public static TiniesCameraMgrCinemachine cinema;
    
    #endregion

    [Header("Cinemachine")]
    public CinemachineBrain brainCamera;
    public CinemachineTargetGroupProxy targetGroup;

    protected override void build()
    {
        base.build();

        cinema = this;

        if (brainCamera == null) brainCamera = GetComponent<CinemachineBrain>();
    }

    public void eventBootDone()
    {
        teleportAboveTarget();
    }

    /// <summary>
    /// Disabling the brain, marking the active virtual camera's previous state invalid and
    /// re-enabling it makes the next update snap without damping. The active camera must be a
    /// CinemachineVirtualCamera, or the as-cast yields null and the call throws.
    /// </summary>
    void teleportAboveTarget()
    {
        brainCamera.enabled = false;
        (brainCamera.ActiveVirtualCamera as CinemachineVirtualCamera).PreviousStateIsValid = false;
        brainCamera.enabled = true;
    }
}
