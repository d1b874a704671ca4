// Stand-in for UnityEngine's Renderer, SpriteRenderer and Material: nothing is drawn; they keep the values set on them and give world bounds from local bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool _enabled = true;
        private Bounds? _bounds;
        private Bounds? _localBounds;
        private Material _material;

        public bool enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        public bool isVisible => _enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }

        public Material sharedMaterial { get; set; }

        public Material material
        {
            get
            {
                if (_material == null)
                    _material = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                return _material;
            }
            set => _material = value;
        }

        protected virtual Bounds defaultLocalBounds => new Bounds(Vector3.zero, Vector3.zero);

        public Bounds localBounds
        {
            get => _localBounds ?? defaultLocalBounds;
            set => _localBounds = value;
        }

        /// <summary>
        /// The world axis-aligned box around localBounds, unless one was set.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                if (_bounds.HasValue)
                    return _bounds.Value;
                Bounds local = localBounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                Bounds world = new Bounds(m.MultiplyPoint(local.center), Vector3.zero);
                Vector3 e = local.extents;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    world.Encapsulate(m.MultiplyPoint(corner));
                }
                return world;
            }
            set => _bounds = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        protected override Bounds defaultLocalBounds => sprite != null ? sprite.bounds : base.defaultLocalBounds;
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : Color.white;
        public bool HasProperty(string name) => floats.ContainsKey(name) || colors.ContainsKey(name);
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// Local bounds in world units; a centred pivot gives a box centred on the origin.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = rect.size / pixelsPerUnit;
                Vector2 center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(center, new Vector3(size.x, size.y, 0f));
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit
            };
        }
    }
}
