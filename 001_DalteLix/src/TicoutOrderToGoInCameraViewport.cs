/*
 * Picks a destination inside the main camera's view, optionally after the camera stops moving, and
 * sends the brain there. The destination is a dispensed transform that goes back to the dispenser
 * on arrival.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Singleton;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToGoInCameraViewport : TicoutOrderToGoToAsyncAbstract
{
    public bool waitForCameraToBecomeImmobile;

    protected override async UniTask<Transform> GetDestination(BrainBase brain)
    {
        if(waitForCameraToBecomeImmobile)
        {
            await WaitForCameraToBecomeImmobile();
        }

        Bounds frame = UnityEngine.Camera.main.FrameToWorldBounds();
        // Bounds.Expand(-5) cuts the size by 5 on each axis, 2.5 per side. A brain already inside
        // that box gets its own position as the destination.
        frame.Expand(-5);
        Transform destination = SingletonMono<TransformDispenser>.instance.Get();
        destination.position = frame.ClosestPoint(brain.transform.position);
        return destination;
    }

    async UniTask WaitForCameraToBecomeImmobile()
    {
        Vector3 previousCamPos;
        // The loop ends once the camera's position is the same across two post-late-update frames.
        do
        {
            previousCamPos = Camera.main.transform.position;
            await UniTask.NextFrame(PlayerLoopTiming.PostLateUpdate);
        }while(previousCamPos != Camera.main.transform.position);
    }

    protected override bool DestinationIsRecyclabe()
    {
        return true;
    }
}
