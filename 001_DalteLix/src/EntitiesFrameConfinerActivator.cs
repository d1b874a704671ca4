/*
 * Enables the shared entities frame confiner one frame after this virtual camera becomes live, and
 * disables it immediately when the camera is cut away from.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Singleton;
using UnityEngine;

public class EntitiesFrameConfinerActivator : VirtualCameraEventReactor
{
    protected override void OnAction()
    {
        // Forget starts the delayed activation without awaiting it. A cut that lands within that
        // frame is still followed by the activation.
        WaitForNextFrameAndActivateConfiner().Forget();
    }

    private async UniTaskVoid WaitForNextFrameAndActivateConfiner()
    {
        await UniTask.NextFrame();
        SingletonMono<CameraResourcesLocator>.instance.entitiesFrameConfiner.SetActive(true);
    }

    protected override void OnCut()
    {
        SingletonMono<CameraResourcesLocator>.instance.entitiesFrameConfiner.SetActive(false);
    }
}
