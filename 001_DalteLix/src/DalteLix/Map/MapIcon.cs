/*
 * Scales an icon by the map camera's zoom ratio so it keeps a constant size on screen: at ratio 2,
 * an icon with original scale (0.5,0.5) becomes (1,1,1). The icon applies the current ratio when
 * enabled and listens to orthographicSizeChanged only while enabled.
 */
using UnityEngine;

namespace DalteLix.Map
{
    public class MapIcon : MonoBehaviour
    {
        public Transform iconScaler;
        MapCamera mapCamera;
        Vector2 originScale;

        protected virtual void Awake()
        {
            // Takes whichever MapCamera is found, and OnEnable expects one to exist.
            mapCamera = FindAnyObjectByType<MapCamera>();
            if (iconScaler == null)
                iconScaler = transform;
            originScale = iconScaler.localScale;
        }

        void OnEnable()
        {
            if (mapCamera.enabled)
                UpdateScale(mapCamera.OriginToCurrentOrthographicSizeRatio);
            mapCamera.orthographicSizeChanged += OnOrthographicSizeChanged;
        }

        void OnDisable()
        {
            mapCamera.orthographicSizeChanged -= OnOrthographicSizeChanged;
        }

        void OnOrthographicSizeChanged(object sender, float originToCurrentOrthographicSizeRatio)
        {
            UpdateScale(originToCurrentOrthographicSizeRatio);
        }

        void UpdateScale(float ratio)
        {
            // Hidden icons are skipped; they catch up when OnEnable applies the ratio again.
            if (!gameObject.activeInHierarchy || !iconScaler.gameObject.activeInHierarchy)
                return;

            Vector3 scale = new Vector3(originScale.x * ratio, originScale.y * ratio, 1f);
            iconScaler.localScale = scale;
        }

        public override string ToString()
        {
            return transform.parent.name + "/" + name;
        }
    }
}
