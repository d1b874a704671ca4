// Stand-in for UnityEngine.U2D's SpriteShape components and UnityEngine.U2D.Animation's sprite skinning: no mesh is built; a controller keeps its spline, its renderer's bounds and its baked colliders come from the spline's points.
using System;
using System.Collections.Generic;
using Unity.Jobs;

namespace UnityEngine.U2D
{
    public enum ShapeTangentMode
    {
        Linear = 0,
        Continuous = 1,
        Broken = 2
    }

    [Serializable]
    public class Spline
    {
        [Serializable]
        private struct ControlPoint
        {
            public Vector3 position;
            public Vector3 leftTangent;
            public Vector3 rightTangent;
            public ShapeTangentMode mode;
        }

        [SerializeField] private List<ControlPoint> m_ControlPoints = new List<ControlPoint>();

        public int GetPointCount() => m_ControlPoints.Count;

        public void Clear() => m_ControlPoints.Clear();

        /// <summary>
        /// Any position is inserted here, unlike Unity, which throws an ArgumentException when the
        /// new point is too close to a neighbour.
        /// </summary>
        public void InsertPointAt(int index, Vector3 point) => m_ControlPoints.Insert(index, new ControlPoint { position = point });

        public Vector3 GetPosition(int index) => m_ControlPoints[index].position;

        public void SetPosition(int index, Vector3 point)
        {
            ControlPoint p = m_ControlPoints[index];
            p.position = point;
            m_ControlPoints[index] = p;
        }

        public void SetTangentMode(int index, ShapeTangentMode mode)
        {
            ControlPoint p = m_ControlPoints[index];
            p.mode = mode;
            m_ControlPoints[index] = p;
        }

        public void SetLeftTangent(int index, Vector3 tangent)
        {
            ControlPoint p = m_ControlPoints[index];
            p.leftTangent = tangent;
            m_ControlPoints[index] = p;
        }

        public void SetRightTangent(int index, Vector3 tangent)
        {
            ControlPoint p = m_ControlPoints[index];
            p.rightTangent = tangent;
            m_ControlPoints[index] = p;
        }

        internal Vector2[] Points()
        {
            Vector2[] points = new Vector2[m_ControlPoints.Count];
            for (int i = 0; i < points.Length; i++)
                points[i] = m_ControlPoints[i].position;
            return points;
        }
    }

    public class SpriteShapeRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;

        protected override Bounds defaultLocalBounds
        {
            get
            {
                SpriteShapeController controller = GetComponent<SpriteShapeController>();
                Vector2[] points = controller != null ? controller.spline.Points() : new Vector2[0];
                if (points.Length == 0)
                    return base.defaultLocalBounds;
                Bounds b = new Bounds(points[0], Vector3.zero);
                foreach (Vector2 p in points)
                    b.Encapsulate(p);
                return b;
            }
        }
    }

    public class SpriteShapeController : MonoBehaviour
    {
        [SerializeField] private Spline m_Spline = new Spline();

        public Spline spline => m_Spline;
        public SpriteShapeRenderer spriteShapeRenderer => GetComponent<SpriteShapeRenderer>();
        public PolygonCollider2D polygonCollider => GetComponent<PolygonCollider2D>();
        public EdgeCollider2D edgeCollider => GetComponent<EdgeCollider2D>();

        /// <summary>
        /// No mesh job is scheduled and the default handle comes back, unlike Unity, which builds
        /// the shape's mesh.
        /// </summary>
        public JobHandle BakeMesh() => default;

        /// <summary>
        /// The colliders get the bare control points, with tangents ignored, while Unity bakes them
        /// from the generated shape.
        /// </summary>
        public void BakeCollider()
        {
            Vector2[] points = m_Spline.Points();
            EdgeCollider2D edge = edgeCollider;
            if (edge != null && points.Length >= 2)
                edge.points = points;
            PolygonCollider2D polygon = polygonCollider;
            if (polygon != null && points.Length >= 3)
                polygon.SetPath(0, points);
        }

        public void RefreshSpriteShape() => BakeCollider();
    }
}

namespace UnityEngine.U2D.Animation
{
    public class SpriteSkin : MonoBehaviour
    {
    }

    public class SpriteResolver : MonoBehaviour
    {
    }
}
