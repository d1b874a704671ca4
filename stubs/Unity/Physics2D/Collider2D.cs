// Stand-in for UnityEngine's 2D colliders: a collider's world bounds, shape, point tests and closest points come from its shape, offset and transform; the stand-in's physics step and queries use them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public bool usedByEffector { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        protected virtual Vector2[] shapePoints => new[] { Vector2.zero };

        // Closed outlines in local space (offset not applied); a shape without area has none.
        protected virtual IEnumerable<Vector2[]> outlines
        {
            get
            {
                yield break;
            }
        }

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

        internal List<Vector2[]> worldOutlines()
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            List<Vector2[]> list = new List<Vector2[]>();
            foreach (Vector2[] outline in outlines)
            {
                Vector2[] world = new Vector2[outline.Length];
                for (int i = 0; i < outline.Length; i++)
                    world[i] = m.MultiplyPoint(outline[i] + offset);
                list.Add(world);
            }
            return list;
        }

        // The open line of a shape without area (an edge), in world space.
        internal Vector2[] worldLine()
        {
            Vector2[] points = shapePoints;
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector2[] world = new Vector2[points.Length];
            for (int i = 0; i < points.Length; i++)
                world[i] = m.MultiplyPoint(points[i] + offset);
            return world;
        }

        // Even-odd rule over all outlines, as Unity treats polygon paths.
        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled)
                return false;
            bool inside = false;
            foreach (Vector2[] poly in worldOutlines())
            {
                for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                {
                    if ((poly[i].y > point.y) != (poly[j].y > point.y)
                        && point.x < (poly[j].x - poly[i].x) * (point.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                        inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// Always reports no overlaps and leaves results untouched in this stub, while Unity's
        /// fills results with the colliders that overlap this one and returns their count.
        /// </summary>
        public int Overlap(ContactFilter2D contactFilter, Collider2D[] results) => 0;

        public Vector2 ClosestPoint(Vector2 position)
        {
            if (OverlapPoint(position))
                return position;
            List<Vector2[]> lines = worldOutlines();
            bool closed = lines.Count > 0;
            if (!closed)
                lines.Add(worldLine());
            Vector2 best = position;
            float bestSqr = float.PositiveInfinity;
            foreach (Vector2[] line in lines)
            {
                int count = closed ? line.Length : Mathf.Min(line.Length, Mathf.Max(line.Length - 1, 1));
                for (int i = 0; i < count; i++)
                {
                    Vector2 a = line[i];
                    Vector2 b = line[(i + 1) % line.Length];
                    Vector2 ab = b - a;
                    float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(position - a, ab) / ab.sqrMagnitude) : 0f;
                    Vector2 p = a + ab * t;
                    float d = (p - position).sqrMagnitude;
                    if (d < bestSqr)
                    {
                        bestSqr = d;
                        best = p;
                    }
                }
            }
            return best;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        private Vector2[] corners
        {
            get
            {
                Vector2 h = size * 0.5f;
                return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
            }
        }

        protected override Vector2[] shapePoints => corners;

        protected override IEnumerable<Vector2[]> outlines
        {
            get
            {
                yield return corners;
            }
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        /// <summary>
        /// The array passed in is stored and handed back as it is, so editing a returned array
        /// changes the edge here; Unity's property copies the points both ways.
        /// </summary>
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public int pointCount => points.Length;

        protected override Vector2[] shapePoints => points;
    }

    public class PolygonCollider2D : Collider2D
    {
        private List<Vector2[]> paths = new List<Vector2[]>
        {
            new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
        };

        public Vector2[] points
        {
            get => pathCount > 0 ? (Vector2[])paths[0].Clone() : new Vector2[0];
            set => SetPath(0, value);
        }

        public int pathCount
        {
            get => paths.Count;
            set
            {
                while (paths.Count > value)
                    paths.RemoveAt(paths.Count - 1);
                while (paths.Count < value)
                    paths.Add(new Vector2[0]);
            }
        }

        public Vector2[] GetPath(int index) => (Vector2[])paths[index].Clone();

        public int GetPath(int index, List<Vector2> points)
        {
            points.Clear();
            points.AddRange(paths[index]);
            return points.Count;
        }

        public void SetPath(int index, Vector2[] points)
        {
            if (index >= paths.Count)
                pathCount = index + 1;
            paths[index] = (Vector2[])points.Clone();
        }

        public void SetPath(int index, List<Vector2> points) => SetPath(index, points.ToArray());

        protected override Vector2[] shapePoints
        {
            get
            {
                List<Vector2> all = new List<Vector2>();
                foreach (Vector2[] path in paths)
                    all.AddRange(path);
                return all.ToArray();
            }
        }

        protected override IEnumerable<Vector2[]> outlines
        {
            get
            {
                foreach (Vector2[] path in paths)
                {
                    if (path.Length > 0)
                        yield return path;
                }
            }
        }
    }
}
