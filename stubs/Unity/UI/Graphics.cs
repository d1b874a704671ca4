// Stand-in for UnityEngine's CanvasGroup and UnityEngine.UI's Graphic and Image: nothing is drawn; they keep the values set on them.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UnityEngine.EventSystems.UIBehaviour
    {
        private Material _material;

        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;

        public virtual Material material
        {
            get => _material ??= new Material((Shader)null);
            set => _material = value;
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }
}
