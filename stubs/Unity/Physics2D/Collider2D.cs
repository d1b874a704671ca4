// Stand-in for UnityEngine's 2D colliders: no physics world; a collider's world bounds come from its shape and transform.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        protected virtual Vector2[] shapePoints => new[] { offset };

        public virtual Bounds bounds
        {
            get
            {
                Vector2[] points = shapePoints;
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 first = m.MultiplyPoint(points.Length > 0 ? points[0] + offset : offset);
                first.z = transform.position.z;
                Bounds b = new Bounds(first, Vector3.zero);
                for (int i = 1; i < points.Length; i++)
                {
                    Vector3 p = m.MultiplyPoint(points[i] + offset);
                    p.z = first.z;
                    b.Encapsulate(p);
                }
                return b;
            }
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public int pointCount => points.Length;

        protected override Vector2[] shapePoints => points;
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        protected override Vector2[] shapePoints => points;
    }
}
