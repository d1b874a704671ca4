// Stand-in for UnityEngine's Mesh, MeshFilter, MeshRenderer and LineRenderer: nothing is drawn; meshes and lines keep their points, and a mesh renderer's bounds come from its mesh.
namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private int[] _triangles = new int[0];

        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set => _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
        }

        public int[] triangles
        {
            get => (int[])_triangles.Clone();
            set => _triangles = value != null ? (int[])value.Clone() : new int[0];
        }

        public int vertexCount => _vertices.Length;

        public Bounds bounds
        {
            get
            {
                if (_vertices.Length == 0)
                    return new Bounds(Vector3.zero, Vector3.zero);
                Bounds b = new Bounds(_vertices[0], Vector3.zero);
                foreach (Vector3 v in _vertices)
                    b.Encapsulate(v);
                return b;
            }
        }

        public void Clear(bool keepVertexLayout = true)
        {
            _vertices = new Vector3[0];
            _triangles = new int[0];
        }

        /// <summary>
        /// Empty in this stub; in Unity it is only a hint about how often the mesh changes and
        /// alters no mesh data.
        /// </summary>
        public void MarkDynamic()
        {
        }
    }

    public class MeshFilter : Component
    {
        private int _instanceOwner;

        public Mesh sharedMesh { get; set; }

        // As in Unity, reading mesh makes this filter's own copy of the shared mesh (an empty mesh when there is none).
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                {
                    sharedMesh = new Mesh();
                    _instanceOwner = GetInstanceID();
                }
                else if (_instanceOwner != GetInstanceID())
                {
                    Mesh copy = Instantiate(sharedMesh);
                    copy.name = sharedMesh.name + " Instance";
                    sharedMesh = copy;
                    _instanceOwner = GetInstanceID();
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                _instanceOwner = GetInstanceID();
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        protected override Bounds defaultLocalBounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : base.defaultLocalBounds;
            }
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get => _positions.Length;
            set => System.Array.Resize(ref _positions, Mathf.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;

        public Vector3 GetPosition(int index) => _positions[index];

        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, _positions, Mathf.Min(positions.Length, _positions.Length));
        }

        public void SetPositions(Unity.Collections.NativeArray<Vector3> positions)
        {
            for (int i = 0; i < Mathf.Min(positions.Length, _positions.Length); i++)
                _positions[i] = positions[i];
        }
    }
}
