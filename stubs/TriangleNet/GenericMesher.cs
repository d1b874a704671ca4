// Stand-in for Triangle.NET's GenericMesher, ConstraintOptions and QualityOptions: meshes the closed contours of a polygon by ear clipping (no holes, no free interior points, no refinement).
using System;
using System.Collections.Generic;
using TriangleNet.Geometry;
using TriangleNet.Topology;

namespace TriangleNet.Meshing
{
    /// <summary>
    /// Empty here; the library's class carries settings such as Convex and ConformingDelaunay, so
    /// no constraint can be set through it.
    /// </summary>
    public class ConstraintOptions
    {
    }

    /// <summary>
    /// Empty here; the library's class carries bounds such as MinimumAngle and MaximumArea, so no
    /// quality limit can be set through it.
    /// </summary>
    public class QualityOptions
    {
    }

    public class GenericMesher
    {
        public GenericMesher()
        {
        }

        /// <summary>
        /// Throws for any triangulator, where the library's mesher accepts one and builds with it.
        /// </summary>
        public GenericMesher(ITriangulator triangulator)
        {
            throw new NotSupportedException("The TriangleNet stand-in meshes by ear clipping and takes no triangulator.");
        }

        /// <summary>
        /// Options and quality are ignored here. Each closed chain of segments is ear-clipped on
        /// its own, with no Delaunay flipping, refinement or regions, unlike the library's
        /// constrained Delaunay mesher. Holes, a point on no segment and an open chain each throw
        /// NotSupportedException, and a ring of fewer than three vertices gives no triangles.
        /// </summary>
        public IMesh Triangulate(IPolygon polygon, ConstraintOptions options, QualityOptions quality)
        {
            if (polygon.Holes.Count > 0)
            {
                throw new NotSupportedException("The TriangleNet stand-in does not mesh polygons with holes.");
            }
            Dictionary<Point, Vertex> unique = new Dictionary<Point, Vertex>();
            List<Vertex> vertices = new List<Vertex>();
            Vertex Unique(Vertex v)
            {
                if (!unique.TryGetValue(v, out Vertex kept))
                {
                    kept = v;
                    unique[v] = v;
                    vertices.Add(v);
                }
                return kept;
            }
            List<(Vertex a, Vertex b, int label)> edges = new List<(Vertex, Vertex, int)>();
            Dictionary<Vertex, List<int>> incident = new Dictionary<Vertex, List<int>>(ReferenceEqualityComparer.Instance);
            foreach (ISegment segment in polygon.Segments)
            {
                Vertex a = Unique(segment.GetVertex(0));
                Vertex b = Unique(segment.GetVertex(1));
                if (a == b)
                {
                    continue;
                }
                foreach (Vertex end in new[] { a, b })
                {
                    if (!incident.TryGetValue(end, out List<int> list))
                    {
                        incident[end] = list = new List<int>();
                    }
                    list.Add(edges.Count);
                }
                edges.Add((a, b, segment.Label));
            }
            foreach (Vertex v in polygon.Points)
            {
                if (!incident.ContainsKey(Unique(v)))
                {
                    throw new NotSupportedException("The TriangleNet stand-in meshes closed contours only; a point lies on no segment.");
                }
            }

            bool[] used = new bool[edges.Count];
            List<Triangle> triangles = new List<Triangle>();
            List<SubSegment> subSegments = new List<SubSegment>();
            for (int e = 0; e < edges.Count; e++)
            {
                if (used[e])
                {
                    continue;
                }
                List<Vertex> ring = new List<Vertex>();
                List<int> labels = new List<int>();
                Vertex first = edges[e].a;
                Vertex current = first;
                int edge = e;
                while (true)
                {
                    used[edge] = true;
                    ring.Add(current);
                    labels.Add(edges[edge].label);
                    current = ReferenceEquals(edges[edge].a, current) ? edges[edge].b : edges[edge].a;
                    if (ReferenceEquals(current, first))
                    {
                        break;
                    }
                    int next = incident[current].FindIndex(i => !used[i]);
                    if (next < 0)
                    {
                        throw new NotSupportedException("The TriangleNet stand-in meshes closed contours only; a segment chain is open.");
                    }
                    edge = incident[current][next];
                }
                if (ring.Count < 3)
                {
                    continue;
                }
                int start = triangles.Count;
                foreach (Vertex[] corners in EarClipping.Triangulate(ring))
                {
                    triangles.Add(new Triangle { vertices = corners });
                }
                for (int i = 0; i < ring.Count; i++)
                {
                    Vertex a = ring[i];
                    Vertex b = ring[(i + 1) % ring.Count];
                    subSegments.Add(new SubSegment(a, b, labels[i], FindTriangle(triangles, start, a, b)));
                }
            }
            return new Mesh(vertices, triangles, subSegments);
        }

        static Triangle FindTriangle(List<Triangle> triangles, int start, Vertex a, Vertex b)
        {
            for (int i = start; i < triangles.Count; i++)
            {
                Vertex[] v = triangles[i].vertices;
                if ((ReferenceEquals(v[0], a) || ReferenceEquals(v[1], a) || ReferenceEquals(v[2], a))
                    && (ReferenceEquals(v[0], b) || ReferenceEquals(v[1], b) || ReferenceEquals(v[2], b)))
                {
                    return triangles[i];
                }
            }
            return null;
        }
    }

    internal static class EarClipping
    {
        // Triangulates a simple ring; triangles come out counterclockwise whatever the ring's winding.
        public static List<Vertex[]> Triangulate(IList<Vertex> ring)
        {
            List<Vertex> remaining = new List<Vertex>();
            foreach (Vertex v in ring)
            {
                if (remaining.Count == 0 || remaining[remaining.Count - 1] != v)
                {
                    remaining.Add(v);
                }
            }
            while (remaining.Count > 1 && remaining[0] == remaining[remaining.Count - 1])
            {
                remaining.RemoveAt(remaining.Count - 1);
            }
            if (SignedArea(remaining) < 0.0)
            {
                remaining.Reverse();
            }
            List<Vertex[]> triangles = new List<Vertex[]>();
            while (remaining.Count > 3)
            {
                int count = remaining.Count;
                int ear = -1;
                int collinear = -1;
                for (int i = 0; i < count && ear < 0; i++)
                {
                    Vertex a = remaining[(i + count - 1) % count];
                    Vertex b = remaining[i];
                    Vertex c = remaining[(i + 1) % count];
                    double turn = Cross(a, b, c);
                    if (turn <= 0.0)
                    {
                        if (turn == 0.0 && collinear < 0)
                        {
                            collinear = i;
                        }
                        continue;
                    }
                    bool blocked = false;
                    foreach (Vertex p in remaining)
                    {
                        if (p != a && p != b && p != c && InTriangle(p, a, b, c))
                        {
                            blocked = true;
                            break;
                        }
                    }
                    if (!blocked)
                    {
                        ear = i;
                    }
                }
                if (ear >= 0)
                {
                    triangles.Add(new[] { remaining[(ear + count - 1) % count], remaining[ear], remaining[(ear + 1) % count] });
                    remaining.RemoveAt(ear);
                }
                else if (collinear >= 0)
                {
                    remaining.RemoveAt(collinear);
                }
                else
                {
                    throw new ArgumentException("The contour is not a simple polygon.");
                }
            }
            if (remaining.Count == 3 && Cross(remaining[0], remaining[1], remaining[2]) > 0.0)
            {
                triangles.Add(new[] { remaining[0], remaining[1], remaining[2] });
            }
            return triangles;
        }

        static double SignedArea(List<Vertex> ring)
        {
            double area = 0.0;
            for (int i = 0; i < ring.Count; i++)
            {
                Vertex a = ring[i];
                Vertex b = ring[(i + 1) % ring.Count];
                area += a.x * b.y - b.x * a.y;
            }
            return area * 0.5;
        }

        static double Cross(Point a, Point b, Point c)
        {
            return RobustPredicates.Default.CounterClockwise(a, b, c);
        }

        static bool InTriangle(Point p, Point a, Point b, Point c)
        {
            return Cross(a, b, p) >= 0.0 && Cross(b, c, p) >= 0.0 && Cross(c, a, p) >= 0.0;
        }
    }
}
