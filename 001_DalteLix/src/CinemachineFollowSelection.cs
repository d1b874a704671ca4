/*
 * A Cinemachine extension that points Follow at the shared global target group whenever its camera
 * goes live through a transition. It leaves the camera pipeline itself unchanged.
 */
using Cinemachine;
using DalteLix.Singleton;

public class CinemachineFollowSelection : CinemachineExtension
{
    public override bool OnTransitionFromCamera(ICinemachineCamera fromCam, UnityEngine.Vector3 worldUp, float deltaTime)
    {
        VirtualCamera.Follow = SingletonMono<CameraResourcesLocator>.instance.globalTargetGroup.transform;
        return base.OnTransitionFromCamera(fromCam, worldUp, deltaTime);
    }

    protected override void PostPipelineStageCallback(
        CinemachineVirtualCameraBase vcam, 
        CinemachineCore.Stage stage, 
        ref CameraState state, 
        float deltaTime)
    {
    }
}
