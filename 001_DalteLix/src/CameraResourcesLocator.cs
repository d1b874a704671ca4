/*
 * A scene singleton that exposes the main camera, the Cinemachine brain, the target group proxy
 * and several virtual cameras. It can also move the frame camera's follow target to a given point.
 */
using Cinemachine;
using DalteLix.Singleton;
using UnityEngine;

public class CameraResourcesLocator : SingletonMono<CameraResourcesLocator>
{
    [SerializeField] private Camera _mainCamera;
    [SerializeField] private EntitiesFrameConfiner _entitiesFrameConfiner;
    [SerializeField] private CinemachineBrain _cinemachineBrain;
    [SerializeField] private CinemachineTargetGroupProxy _globalTargetGroup;
    [SerializeField] private CinemachineVirtualCamera _fallbackVCam;
    [SerializeField] private CinemachineVirtualCamera _dialogVCam;
    [SerializeField] private CinemachineVirtualCamera _frameVCam;
    
    public Camera mainCamera => _mainCamera;
    public EntitiesFrameConfiner entitiesFrameConfiner => _entitiesFrameConfiner;
    public CinemachineBrain cinemachineBrain => _cinemachineBrain;
    public CinemachineTargetGroupProxy globalTargetGroup => _globalTargetGroup;
    public CinemachineVirtualCamera fallbackVCam => _fallbackVCam;
    public CinemachineVirtualCamera dialogVCam => _dialogVCam;
    public CinemachineVirtualCamera frameVCam => _frameVCam;

    public CinemachineVirtualCamera SetFrame(Vector2 worldPosition)
    {
        // A zero vector means "keep the current position", so the world origin itself cannot be
        // set through this call.
        if (worldPosition.sqrMagnitude != 0f)
        {
            // Only x and y are copied, so the follow target keeps its depth.
            var t = _frameVCam.Follow.position;
            t.x = worldPosition.x;
            t.y = worldPosition.y;
            _frameVCam.Follow.position = t;
        }
        
        // Enabling the frame camera is left to this call, and it happens whether or not the
        // position changed.
        frameVCam.enabled = true;
        return frameVCam;
    }

}
