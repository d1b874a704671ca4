// Stand-in for UnityEngine's Camera: no rendering; the projections between world, viewport and screen are real.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public int cullingMask = -1;
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// Unlike Unity, which scales the target by the camera's normalized viewport rect, this
        /// stub always spans the whole render texture or screen.
        /// </summary>
        public Rect pixelRect => targetTexture != null ? new Rect(0f, 0f, targetTexture.width, targetTexture.height) : new Rect(0f, 0f, Screen.width, Screen.height);

        private float _aspect = -1f;

        public float aspect
        {
            get => _aspect > 0 ? _aspect : pixelRect.width / pixelRect.height;
            set => _aspect = value;
        }

        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsByType<Camera>(FindObjectsSortMode.None))
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }

        // Half extents of the view at a given distance in front of the camera.
        private Vector2 halfExtentsAt(float depth)
        {
            float halfHeight = orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            Vector2 half = halfExtentsAt(local.z);
            if (half.x == 0 || half.y == 0)
                return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (2f * half.x) + 0.5f, local.y / (2f * half.y) + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = halfExtentsAt(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.TransformPoint(local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            Rect pixels = pixelRect;
            return new Vector3(viewport.x * pixels.width, viewport.y * pixels.height, viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            return ViewportToWorldPoint(new Vector3(position.x / pixels.width, position.y / pixels.height, position.z));
        }
    }
}
