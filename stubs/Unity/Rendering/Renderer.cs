// Stand-in for UnityEngine's Renderer, SpriteRenderer, Shader, Material and Sprite: nothing is drawn; they keep the values set on them and give world bounds from local bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool _enabled = true;
        private Bounds? _bounds;
        private Bounds? _localBounds;
        private Material[] _materials = new Material[1];
        private int _instancesOwner;
        private bool[] _instanced = new bool[1];
        private MaterialPropertyBlock _propertyBlock;

        public bool enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        /// <summary>
        /// Only the enabled flag and the object's active state count here; Unity's isVisible is
        /// instead true only while some camera renders the renderer.
        /// </summary>
        public bool isVisible => _enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }

        public string sortingLayerName
        {
            get => SortingLayer.IDToName(sortingLayerID);
            set => sortingLayerID = SortingLayer.NameToID(value);
        }

        public Material sharedMaterial
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set
            {
                if (_materials.Length == 0)
                    sharedMaterials = new[] { value };
                else
                {
                    _materials[0] = value;
                    instanced()[0] = false;
                }
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])_materials.Clone();
            set
            {
                _materials = value != null ? (Material[])value.Clone() : new Material[0];
                _instanced = new bool[_materials.Length];
                _instancesOwner = GetInstanceID();
            }
        }

        // Instances made by this renderer; a clone made by Instantiate makes its own.
        private bool[] instanced()
        {
            if (_instancesOwner != GetInstanceID())
            {
                _instanced = new bool[_materials.Length];
                _instancesOwner = GetInstanceID();
            }
            return _instanced;
        }

        private Material instance(int index)
        {
            bool[] done = instanced();
            if (!done[index] || _materials[index] == null)
            {
                Material shared = _materials[index];
                _materials[index] = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material((Shader)null);
                done[index] = true;
            }
            return _materials[index];
        }

        public Material material
        {
            get
            {
                if (_materials.Length == 0)
                    sharedMaterials = new Material[1];
                return instance(0);
            }
            set
            {
                sharedMaterial = value;
                instanced()[0] = true;
            }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[_materials.Length];
                for (int i = 0; i < result.Length; i++)
                    result[i] = instance(i);
                return result;
            }
            set
            {
                sharedMaterials = value;
                for (int i = 0; i < _instanced.Length; i++)
                    _instanced[i] = true;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _propertyBlock = properties != null ? new MaterialPropertyBlock(properties) : null;
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.CopyFrom(_propertyBlock);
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
        private Vector2? _size;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // Set by the game for sliced or tiled sprites: the drawn box then has this size around the sprite's pivot.
        public Vector2 size
        {
            get => _size ?? (sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero);
            set => _size = value;
        }

        protected override Bounds defaultLocalBounds
        {
            get
            {
                if (_size.HasValue)
                {
                    Vector2 pivot = sprite != null && sprite.rect.width > 0 && sprite.rect.height > 0
                        ? new Vector2(sprite.pivot.x / sprite.rect.width, sprite.pivot.y / sprite.rect.height)
                        : new Vector2(0.5f, 0.5f);
                    Vector2 s = _size.Value;
                    return new Bounds(new Vector3((0.5f - pivot.x) * s.x, (0.5f - pivot.y) * s.y, 0f), new Vector3(s.x, s.y, 0f));
                }
                return sprite != null ? sprite.bounds : base.defaultLocalBounds;
            }
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Vector4> s_GlobalVectors = new Dictionary<string, Vector4>();

        static Shader()
        {
            StandIn.Engine.Resetting += s_GlobalVectors.Clear;
        }

        /// <summary>
        /// The value is only kept in a dictionary that StandIn.Engine.Resetting clears, and nothing
        /// is drawn with it; in Unity the value becomes visible to every shader.
        /// </summary>
        public static void SetGlobalVector(string name, Vector4 value) => s_GlobalVectors[name] = value;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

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
            vectors = new Dictionary<string, Vector4>(source.vectors);
            textures = new Dictionary<string, Texture>(source.textures);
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
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out Vector4 value) ? value : Vector4.zero;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        /// <summary>
        /// True here only for a name given a value through one of this material's setters or copied
        /// from its source material; Unity instead answers from the properties the material's
        /// shader declares, whether or not any value was set.
        /// </summary>
        public bool HasProperty(string name) => floats.ContainsKey(name) || colors.ContainsKey(name) || vectors.ContainsKey(name) || textures.ContainsKey(name);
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
