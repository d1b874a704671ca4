// Stand-in for UnityEngine's RectTransform: no layout pass; the rectangle follows its anchors in its parent's rectangle.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        private Vector2 parentSize
        {
            get
            {
                RectTransform parentRect = parent as RectTransform;
                return parentRect != null ? parentRect.rect.size : Vector2.zero;
            }
        }

        // Where the anchors put the pivot in the parent's local space, before anchoredPosition.
        private Vector2 anchorReference
        {
            get
            {
                RectTransform parentRect = parent as RectTransform;
                if (parentRect == null)
                    return Vector2.zero;
                Rect p = parentRect.rect;
                Vector2 min = p.min + Vector2.Scale(p.size, anchorMin);
                Vector2 max = p.min + Vector2.Scale(p.size, anchorMax);
                return min + Vector2.Scale(max - min, pivot);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta + Vector2.Scale(parentSize, anchorMax - anchorMin);
                return new Rect(-Vector2.Scale(size, pivot), size);
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - anchorReference;
            set
            {
                Vector2 position = anchorReference + value;
                localPosition = new Vector3(position.x, position.y, localPosition.z);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 delta = sizeDelta;
            delta[i] = size - parentSize[i] * (anchorMax[i] - anchorMin[i]);
            sizeDelta = delta;
        }
    }
}
