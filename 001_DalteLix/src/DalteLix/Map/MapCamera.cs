/*
 * _camera renders into a RenderTexture that is 1080 pixels high and sized to the screen aspect,
 * and that texture is shown on a quad whose material instance is shared with the RawImage. Each
 * Update recreates the texture when the screen size changes and copies zoom changes onto
 * _cameraView, then raises orthographicSizeChanged and resizes the quad. Each LateUpdate pushes
 * _cameraView's position and world extent into the material instance that Start created.
 */
using System;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.UI;

namespace DalteLix.Map
{
    using Debug = UnityEngine.Debug;

    [RequireComponent(typeof(Camera))]
    public class MapCamera : MonoBehaviour
    {
        /// <summary>
        /// Subscribers receive _cameraView's orthographic size divided by the starting size, for
        /// example 10 / 5 = 2 after zooming out to twice the view.
        /// </summary>
        public EventHandler<float> orthographicSizeChanged;
        [SerializeField]
        private Camera _camera;
        [SerializeField]
        private Camera _cameraView;
        [SerializeField]
        private Renderer _quadRenderMap;
        [SerializeField, ReadOnly]
        private Material mat_rend_runtime;
        [SerializeField]
        private RawImage rawImage;
        
        /// <summary>
        /// Starting at 1 makes the first Update see a size change, so the texture is recreated at
        /// screen size and Notify runs.
        /// </summary>
        int lastWidth = 1;
        int lastHeight = 1;

        const string _camera_pos = "_CameraPos";
        const string _camera_world_size = "_CamWorldSize";
        const string _ortho_size = "_OrthoSize";
        const string _size_world = "_SizeWorld";

        float originOrthographicSize;
        /// <summary>
        /// Falls back to 1 when there is no camera or no recorded starting size, which avoids a
        /// division by zero.
        /// </summary>
        public float OriginToCurrentOrthographicSizeRatio => _camera == null || originOrthographicSize == 0 ? 1 : _camera.orthographicSize / originOrthographicSize;
        float previousOrthographicSize;
        /// <summary>
        /// Reads the Map's static instance, so Map.Awake must have run before PrepareMatMap;
        /// otherwise zero is sent.
        /// </summary>
        Vector2 WorldSize
        {
            get
            {
                if (Map.instance == null)
                {
                    Debug.LogError("no map ?");
                    return Vector2.zero;
                }
                return Map.instance.mapSize;
            }
        }
        public RenderTexture renderTextureRevealArea;

        void Awake()
        {
            // Setting both values here means the first Update does not report a zoom change.
            originOrthographicSize = previousOrthographicSize = _camera.orthographicSize;
        }

        void Start()
        {
            PrepareMatMap();
        }
        
        void PrepareMatMap()
        {
            // Renderer.material creates a per-renderer instance, and assigning it to the RawImage
            // makes both show the same parameters.
            mat_rend_runtime = _quadRenderMap.material;
            mat_rend_runtime.name = "map.copy";
            mat_rend_runtime.SetVector(_size_world, WorldSize);
            if (rawImage != null)
                rawImage.material = mat_rend_runtime;
            RecreateRT(Mathf.RoundToInt(_camera.pixelRect.width), Mathf.RoundToInt(_camera.pixelRect.height));
        }
        void OnValidate()
        {
            if (_camera == null)
                _camera = GetComponent<Camera>();
        }

        void OnEnable()
        {
            Notify();
        }

        void Update()
        {
            if (!_camera.enabled) return;
            bool updateNeeded = false;


            int halfWidth = Mathf.RoundToInt(Screen.width);
            int halfHeight = Mathf.RoundToInt(Screen.height);
            if (halfWidth != lastWidth || halfHeight != lastHeight)
            {
                lastWidth = halfWidth;
                lastHeight = halfHeight;
                RecreateRT(halfWidth, halfHeight);
                updateNeeded = true;
            }
            

            //picked has zoomed in or out
            if (_camera.orthographicSize != previousOrthographicSize)
            {
                previousOrthographicSize = _camera.orthographicSize;
                // The shader data is read from _cameraView, so it has to follow _camera's zoom.
                _cameraView.orthographicSize = _camera.orthographicSize;
                updateNeeded = true;
            }

            if (updateNeeded)
            {
                Notify();
                UpdateSizeQuad();
            }
        }

        void LateUpdate()
        {
            SendCameraData();
        }

        void SendCameraData()
        {
            mat_rend_runtime.SetVector(_camera_pos, _cameraView.transform.position);
            float cameraAspect = _camera.aspect;
            // The full view height is twice the orthographic size and the width scales by the
            // aspect: size 5 at 16:9 gives (17.78, 10).
            float orthoSize = _cameraView.orthographicSize * 2f;
            float orthoSizeX = orthoSize * cameraAspect;

            mat_rend_runtime.SetVector(_camera_world_size, new Vector2(orthoSizeX, orthoSize));
            mat_rend_runtime.SetFloat(_ortho_size, _cameraView.orthographicSize);
        }

        void UpdateSizeQuad()
        {
            float _orthoSize = _camera.orthographicSize * 2f;
            // The negated aspect gives the quad a negative x scale, which mirrors it horizontally:
            // 1920x1080 at size 5 gives a scale of (-17.78, 10, 1).
            float _screenAspect = Screen.width / -(float)Screen.height;

            float _orthoSizeX = _orthoSize * _screenAspect;

            _quadRenderMap.gameObject.transform.localScale = new Vector3(_orthoSizeX, _orthoSize, 1.0f);
        }

        void Notify()
        {
            orthographicSizeChanged?.Invoke(this, _cameraView.orthographicSize / originOrthographicSize);
        }

        public void RecreateRT(int w, int h)
        {
            if (renderTextureRevealArea != null)
            {
                // The camera is detached before the old texture is released and destroyed, so it
                // never targets a destroyed texture.
                _camera.targetTexture = null;
                renderTextureRevealArea.Release();
                Destroy(renderTextureRevealArea);
            }

            // Height is fixed at 1080 and width follows the aspect, truncated: an input of
            // 1000x1000 gives 1080x1080.
            int halfWidth = (int)(1080 * w / (float)h);
            int halfHeight = 1080;
            renderTextureRevealArea = new RenderTexture(halfWidth, halfHeight, 0)
            {
                name = "RT_" + halfWidth + "x" + halfHeight,
                useMipMap = false,
                autoGenerateMips = false,
                enableRandomWrite = false
            };
            renderTextureRevealArea.wrapMode = TextureWrapMode.Mirror;
            renderTextureRevealArea.filterMode = FilterMode.Point;
            renderTextureRevealArea.antiAliasing = 1; //impact le raster uniquement (2,4,8)
            renderTextureRevealArea.useDynamicScale = false;
            renderTextureRevealArea.useDynamicScaleExplicit = false;

            // All formats and flags are set before Create(), and the color buffer holds four
            // 32-bit float channels.
            renderTextureRevealArea.graphicsFormat = GraphicsFormat.R32G32B32A32_SFloat;
            renderTextureRevealArea.depthStencilFormat = GraphicsFormat.D32_SFloat_S8_UInt;
            renderTextureRevealArea.Create();
            _camera.targetTexture = renderTextureRevealArea;
            _quadRenderMap.material.SetTexture("_MainTex", renderTextureRevealArea);
        }
    }
}
