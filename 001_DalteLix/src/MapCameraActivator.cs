/*
 * Keeps the map's cameras off until the map opens. Opening enables them, tells the camera manager
 * about map activity and stacks the overlay camera on the main URP camera, and closing undoes
 * these steps. The handlers are attached to the map's opening and closure events in setup and
 * removed on destroy.
 */
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class MapCameraActivator: TiniesObject {
    [SerializeField] private Camera[] cameras;
    [SerializeField] private Camera   cameraStack;

    private UniversalAdditionalCameraData mainCameraData;

    protected override void build() {
        base.build();

        foreach (var cam in cameras) {
            cam.enabled = false;
        }
    }

    protected override void setupInternal() {
        base.setupInternal();
        DalteLix.Map.Map.instance.opening += OnMapOpening;
        DalteLix.Map.Map.instance.closure += OnMapClosure;
    }

    protected override void onDestroy() {
        base.onDestroy();
        DalteLix.Map.Map.instance.opening -= OnMapOpening;
        DalteLix.Map.Map.instance.closure -= OnMapClosure;
    }

    private void OnMapOpening() {
        foreach (var cam in cameras) {
            cam.enabled = true;
        }

        TiniesCameraMgr.eye?.onMapActivity(true);

        if (mainCameraData == null) {
            // Cached on the first opening, so later openings and closings use the same camera
            // data.
            mainCameraData = CameraResourcesLocator.instance.mainCamera.GetUniversalAdditionalCameraData();
        }
        mainCameraData?.cameraStack.Add(cameraStack);
    }
    private void OnMapClosure() {
        TiniesCameraMgr.eye?.onMapActivity(false);

        mainCameraData?.cameraStack.Remove(cameraStack);

        foreach (var cam in cameras) {
            cam.enabled = false;
        }
    }
}
