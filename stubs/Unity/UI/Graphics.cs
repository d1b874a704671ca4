// Stand-in for UnityEngine's CanvasGroup and UnityEngine.UI's Graphic, Image and RawImage: nothing is drawn; they keep the values set on them.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UnityEngine.EventSystems.UIBehaviour
    {
        private Material _material;

        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// With none set, this stub makes and keeps a material with no shader, unlike Unity, which
        /// returns the default material without storing it.
        /// </summary>
        public virtual Material material
        {
            get => _material ??= new Material((Shader)null);
            set => _material = value;
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }

        public override void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
            {
                rectTransform.anchorMax = rectTransform.anchorMin;
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
    }
}
