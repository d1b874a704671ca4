/*
 * Feeds an orthographic camera's position, visible world size and orthographic size into a runtime
 * material every LateUpdate. The map size is written to that material once at Start. The same
 * material is also assigned to the optional RawImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendCameraData : MonoBehaviour
{
    [SerializeField] private Camera cam;


    [SerializeField] private Renderer rend;
    [SerializeField, ReadOnly] private Material mat_rend_runtime;

    [SerializeField] private RawImage rawImage;

    const string _camera_pos = "_CameraPos";
    const string _camera_world_size = "_CamWorldSize";
    const string _ortho_size = "_OrthoSize";
    const string _size_world = "_SizeWorld";

    Vector2 WorldSize
    {
        get
        {
            // With no map instance this logs an error and reports a zero size.
            if (DalteLix.Map.Map.instance == null)
            {
                Debug.LogError("no map ?");
                return Vector2.zero;
            }
            return DalteLix.Map.Map.instance.mapSize;
        }
    }

    void Start()
    {
        // Renderer.material yields this renderer's own instance, so the per-frame writes do not
        // change the shared material asset.
        mat_rend_runtime = rend.material;
        mat_rend_runtime.name = "map.copy";
        mat_rend_runtime.SetVector(_size_world, WorldSize);
        if (rawImage != null) rawImage.material = mat_rend_runtime;
    }

    void LateUpdate() => apply();

    void apply()
    {
        mat_rend_runtime.SetVector(_camera_pos, cam.transform.position);
        // f is the view width. Orthographic size 5 at aspect 16/9 gives a width of about 17.78 and
        // a height of 10.
        float f = cam.orthographicSize * 2f * cam.aspect;
        mat_rend_runtime.SetVector(_camera_world_size, new Vector2(f, f / cam.aspect));
        mat_rend_runtime.SetFloat(_ortho_size, cam.orthographicSize);
    }
}
